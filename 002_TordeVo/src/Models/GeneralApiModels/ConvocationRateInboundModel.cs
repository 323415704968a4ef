using Newtonsoft.Json;
using FluentValidation;
namespace TordeVo.Models.GeneralApiModels
{
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.3.11.0 (Newtonsoft.Json v12.0.0.0)")]
    public class ConvocationRateInboundModel 
    {
        [JsonProperty("ConvocationId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? ConvocationId { get; set; }

        [JsonProperty("GoalkeeperId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string? GoalkeeperId { get; set; }

        [JsonProperty("HasAttended", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? HasAttended { get; set; }

        [JsonProperty("OnTime", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? OnTime { get; set; }

        [JsonProperty("UsingShirt", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? UsingShirt { get; set; }

        [JsonProperty("PersonalityTotal", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? PersonalityTotal { get; set; }

        [JsonProperty("TechniqueTotal", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? TechniqueTotal { get; set; }

        [JsonProperty("Comments", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string? Comments { get; set; }
    }
}
