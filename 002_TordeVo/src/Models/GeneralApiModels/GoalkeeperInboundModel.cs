using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using FluentValidation;
using System;
using System.ComponentModel.DataAnnotations;
using TordeVo.Models.Enums.ApiEnums;
namespace TordeVo.Models.GeneralApiModels
{
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.3.11.0 (Newtonsoft.Json v12.0.0.0)")]
    public class GoalkeeperInboundModel 
    {
        [JsonProperty("NickName", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [RegularExpression("[A-Za-z0-9]+")]
        public string? NickName { get; set; }

        [JsonProperty("Genre", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public GoalkeeperInboundModelGenre? Genre { get; set; }

        [JsonProperty("DistanceService", Required = Newtonsoft.Json.Required.Always)]
        [Range(0, 50)]
        public int DistanceService { get; set; } = default!;

        [JsonProperty("QuizApproved", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? QuizApproved { get; set; }

        [JsonProperty("AskForGoalkeeperDocuments", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? AskForGoalkeeperDocuments { get; set; }

        [JsonProperty("BankAccount", Required = Newtonsoft.Json.Required.Always)]
        [Required]
        public BankAccountInboundModel BankAccount { get; set; } = new BankAccountInboundModel();

    }
}
