namespace TordeVo.Models.GeneralApiModels
{
    using TordeVo.Common.Extensions;
    
    
    /// <summary>
    /// Dados do Endereço
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.3.11.0 (Newtonsoft.Json v12.0.0.0)")]
    public class AddressModel : object 
    {
        
        /// <summary>
        /// Logradouro do endereço da Partida
        /// </summary>
        [Newtonsoft.Json.JsonProperty("StreetName", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public string? StreetName { get; set; }
        
        /// <summary>
        /// Número do logradouro do endereço da Partida
        /// </summary>
        [Newtonsoft.Json.JsonProperty("StreetNumber", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public string? StreetNumber { get; set; }
        
        /// <summary>
        /// Complemento do endereço da Partida
        /// </summary>
        [Newtonsoft.Json.JsonProperty("Complement", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public string? Complement { get; set; }
        
        /// <summary>
        /// Bairro do endereço da Partida
        /// </summary>
        [Newtonsoft.Json.JsonProperty("District", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public string? District { get; set; }
        
        /// <summary>
        /// CEP do endereço da Partida
        /// </summary>
        [Newtonsoft.Json.JsonProperty("ZipCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public string? ZipCode { get; set; }
        
        /// <summary>
        /// ID da Cidade da Partida
        /// </summary>
        [Newtonsoft.Json.JsonProperty("CityId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public int? CityId { get; set; }
        
        /// <summary>
        /// Cidade da Partida
        /// </summary>
        [Newtonsoft.Json.JsonProperty("City", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public string? City { get; set; }
        
        /// <summary>
        /// ID do Estado da Partida
        /// </summary>
        [Newtonsoft.Json.JsonProperty("StateId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public int? StateId { get; set; }
        
        /// <summary>
        /// Estado da Partida
        /// </summary>
        [Newtonsoft.Json.JsonProperty("State", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public string? State { get; set; }

        /// <summary>
        /// Estado da Partida (UF duas letras)
        /// </summary>
        [Newtonsoft.Json.JsonProperty("StateCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public string? StateCode { get; set; }
        
        /// <summary>
        /// Latitude do endereço da Partida
        /// </summary>
        [Newtonsoft.Json.JsonProperty("Latitude", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public double? Latitude { get; set; }
        
        /// <summary>
        /// Longitude do endereço da Partida
        /// </summary>
        [Newtonsoft.Json.JsonProperty("Longitude", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public double? Longitude { get; set; }

        public string CityState => City == "APPCITY" ? "- / -" : City + " / " + StateCode;
        public string AddressText => $"{StreetName}, {StreetNumber}\n{District}\n{City}/{(string.IsNullOrWhiteSpace(StateCode) ? State : StateCode)}";
        public string AddressWithoutStateText => $"{StreetName}, {StreetNumber}, {(District.HasValue() && District != "." ? District + "\n" : "")}{City}";
    }
}
