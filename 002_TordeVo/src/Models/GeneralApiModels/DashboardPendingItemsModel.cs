using Newtonsoft.Json;
using FluentValidation;
using System.Collections.Generic;
namespace TordeVo.Models.GeneralApiModels
{
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.3.11.0 (Newtonsoft.Json v12.0.0.0)")]
    public class DashboardPendingItemsModel
    {

        [JsonProperty("MyConvocations", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ICollection<ConvocationModel> MyConvocations { get; set; }

        [JsonProperty("Convocations", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ICollection<ConvocationModel> Convocations { get; set; }

        [JsonProperty("Notifications", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ICollection<NotificationModel> Notifications { get; set; }
    }
}
