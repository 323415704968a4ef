using Newtonsoft.Json;
using FluentValidation;
namespace TordeVo.Models.GeneralApiModels
{
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.3.11.0 (Newtonsoft.Json v12.0.0.0)")]
    public class DenouncementInboundModel 
    {
        [JsonProperty("DenouncedId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string? DenouncedId { get; set; }

        [JsonProperty("ConvocationId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? ConvocationId { get; set; }

        [JsonProperty("Reason", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string? Reason { get; set; }

        [JsonProperty("Comments", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string? Comments { get; set; }
    }
}
