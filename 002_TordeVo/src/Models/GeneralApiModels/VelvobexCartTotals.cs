using Newtonsoft.Json;
using FluentValidation;
namespace TordeVo.Models.GeneralApiModels
{
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.3.11.0 (Newtonsoft.Json v11.0.0.0)")]
    public class VelvobexCartTotals 
    {
        [JsonProperty("SubTotal", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public double? SubTotal { get; set; }

        [JsonProperty("GrandTotal", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public double? GrandTotal { get; set; }

        [JsonProperty("ShippingAmount", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public double? ShippingAmount { get; set; }
    }
}
