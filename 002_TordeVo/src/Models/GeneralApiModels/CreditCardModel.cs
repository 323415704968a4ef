using Newtonsoft.Json;
using FluentValidation;
using System;
namespace TordeVo.Models.GeneralApiModels
{
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.3.11.0 (Newtonsoft.Json v12.0.0.0)")]
    public class CreditCardModel
    {
        [JsonProperty("Id", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? Id { get; set; }
        public string? HolderName { get; set; }

        [JsonProperty("Last4digits", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string? Last4digits { get; set; }
        public string NumberFinalText { get => $"Cartão de crédito final {Last4digits}"; }
        public bool Remember { get; set; }

        [JsonProperty("HasHash", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? HasHash { get; set; }

        [JsonProperty("Provider", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string? Provider { get; set; }
        public string? Hash { get; set; }
        public bool IsNew { get => Id == null || Id == 0; }
        public bool IsDeleted { get; set; }
        public DateTimeOffset? ExpirationDate { get; set; }
        public string? Number { get; set; }
        public string? Cvv { get; set; }

    }

}
