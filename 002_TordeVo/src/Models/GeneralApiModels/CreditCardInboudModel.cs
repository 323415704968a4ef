using Newtonsoft.Json;
using FluentValidation;
using System;
namespace TordeVo.Models.GeneralApiModels
{
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.3.11.0 (Newtonsoft.Json v12.0.0.0)")]
    public class CreditCardInboudModel
    {
        [JsonProperty("Id", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? Id { get; set; }

        [JsonProperty("Hash", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string? Hash { get; set; }

        [JsonProperty("Number", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string? Number { get; set; }

        [JsonProperty("HolderName", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string? HolderName { get; set; }

        [JsonProperty("Remember", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? Remember { get; set; }

        [JsonProperty("ExpirationDate", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? ExpirationDate { get; set; }

        [JsonProperty("Provider", Required = Newtonsoft.Json.Required.Always, NullValueHandling = NullValueHandling.Ignore)]
        public string Provider { get; set; } = default!;

    }

}
