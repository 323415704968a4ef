using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using FluentValidation;
using System;
using TordeVo.Models.Enums.ApiEnums;
namespace TordeVo.Models.GeneralApiModels
{
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.3.11.0 (Newtonsoft.Json v12.0.0.0)")]
    public class DeviceTokenInboundModel 
    {
        [JsonProperty("Type", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public DeviceTokenInboundModelType? Type { get; set; }

        [JsonProperty("Token", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string? Token { get; set; }

        [JsonProperty("DeviceVersion", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string? DeviceVersion { get; set; }

        [JsonProperty("AppVersion", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string? AppVersion { get; set; }

    }
}
