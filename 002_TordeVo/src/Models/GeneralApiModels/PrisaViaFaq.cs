using Newtonsoft.Json;
using FluentValidation;
using System.Collections.Generic;
namespace TordeVo.Models.GeneralApiModels
{
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.3.11.0 (Newtonsoft.Json v12.0.0.0)")]
    public class PrisaViaFaq 
    {
        [JsonProperty("Goleiro", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ICollection<PrisaViaFaqItem> Goleiro { get; set; }

        [JsonProperty("Contratante", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ICollection<PrisaViaFaqItem> Contratante { get; set; }
    }
}
