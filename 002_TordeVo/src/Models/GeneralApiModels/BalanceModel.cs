namespace TordeVo.Models.GeneralApiModels
{
    using System.Collections.Generic;
    
    
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.3.11.0 (Newtonsoft.Json v12.0.0.0)")]
    public class BalanceModel : object 
    {
        /// <summary>
        /// Quanto o consultor tem a receber
        /// </summary>
        [Newtonsoft.Json.JsonProperty("Processing", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public double? Processing { get; set; }

        /// <summary>
        /// Quanto o consultor tem a receber
        /// </summary>
        [Newtonsoft.Json.JsonProperty("Future", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public double? Future { get; set; }
        
        /// <summary>
        /// Quanto o consultor pode efetuar saques
        /// </summary>
        [Newtonsoft.Json.JsonProperty("Current", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public double? Current { get; set; }
        
        /// <summary>
        /// Quanto o consultor não recebeu
        /// </summary>
        [Newtonsoft.Json.JsonProperty("Unavailable", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public double? Unavailable { get; set; }
        
        /// <summary>
        /// Quanto o consultor recebeu até o momento
        /// </summary>
        [Newtonsoft.Json.JsonProperty("Finished", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public double? Finished { get; set; }

        public decimal AvailableToUse => decimal.Add((decimal)Future.GetValueOrDefault(), (decimal)Current.GetValueOrDefault());
    }
}
