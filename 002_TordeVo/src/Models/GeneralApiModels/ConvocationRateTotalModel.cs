using Newtonsoft.Json;
using FluentValidation;
namespace TordeVo.Models.GeneralApiModels
{
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.3.11.0 (Newtonsoft.Json v12.0.0.0)")]
    public class ConvocationRateTotalModel 
    {
        [JsonProperty("GoalkeeperId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string? GoalkeeperId { get; set; }

        [JsonProperty("GoalkeeperName", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string? GoalkeeperName { get; set; }

        [JsonProperty("GoalkeeperNickName", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string? GoalkeeperNickName { get; set; }

        [JsonProperty("HasAttendedTotal", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? HasAttendedTotal { get; set; }

        [JsonProperty("OnTimeTotal", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? OnTimeTotal { get; set; }

        [JsonProperty("UsingShirtTotal", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? UsingShirtTotal { get; set; }

        [JsonProperty("PersonalityTotal", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? PersonalityTotal { get; set; }

        [JsonProperty("TechniqueTotal", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? TechniqueTotal { get; set; }

        [JsonProperty("QuantityRates", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? QuantityRates { get; set; }

        [JsonProperty("TotalPoints", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? TotalPoints { get; set; }
    }
}
