using Newtonsoft.Json;
using FluentValidation;
namespace TordeVo.Models.GeneralApiModels
{
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.3.11.0 (Newtonsoft.Json v12.0.0.0)")]
    public class PrisaViaFaqItem 
    {
        [JsonProperty("Id", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? Id { get; set; }

        [JsonProperty("Pergunta", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string? Pergunta { get; set; }

        [JsonProperty("Resposta", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string? Resposta { get; set; }
    }
}
