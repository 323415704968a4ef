namespace TordeVo.Models.GeneralApiModels
{
    using TordeVo.Common.Extensions;
    using System.ComponentModel.DataAnnotations;


    /// <summary>
    /// Dados do Endereço
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.3.11.0 (Newtonsoft.Json v12.0.0.0)")]
    public class AddressInboundModel : object 
    {
        
        /// <summary>
        /// Logradouro do endereço da Partida
        /// </summary>
        [Newtonsoft.Json.JsonProperty("StreetName", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings=true)]
        public string StreetName { get; set; } = default!;
        
        /// <summary>
        /// Número do logradouro do endereço da Partida
        /// </summary>
        [Newtonsoft.Json.JsonProperty("StreetNumber", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings=true)]
        [System.ComponentModel.DataAnnotations.StringLength(20)]
        public string StreetNumber { get; set; } = default!;
        
        /// <summary>
        /// Complemento do endereço da Partida
        /// </summary>
        [Newtonsoft.Json.JsonProperty("Complement", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public string? Complement { get; set; }
        
        /// <summary>
        /// Bairro do endereço da Partida
        /// </summary>
        [Newtonsoft.Json.JsonProperty("District", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings=true)]
        public string District { get; set; } = default!;
        
        /// <summary>
        /// CEP do endereço da Partida
        /// </summary>
        [Newtonsoft.Json.JsonProperty("ZipCode", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        [System.ComponentModel.DataAnnotations.StringLength(9, MinimumLength = 9)]
        [System.ComponentModel.DataAnnotations.RegularExpression(@"^\d{5}[-]\d{3}$")]
        public string ZipCode { get; set; } = null!;
        
        /// <summary>
        /// Cidade da Partida
        /// </summary>
        [Newtonsoft.Json.JsonProperty("CityName", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings=true)]
        public string CityName { get; set; } = default!;
        
        /// <summary>
        /// Estado da Partida (UF duas letras)
        /// </summary>
        [Newtonsoft.Json.JsonProperty("StateCode", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        [System.ComponentModel.DataAnnotations.StringLength(2, MinimumLength = 2)]
        public string StateCode { get; set; } = default!;
        
        /// <summary>
        /// Latitude do endereço da Partida
        /// </summary>
        [Newtonsoft.Json.JsonProperty("Latitude", Required = Newtonsoft.Json.Required.Always)]
        public double Latitude { get; set; }
        
        /// <summary>
        /// Longitude do endereço da Partida
        /// </summary>
        [Newtonsoft.Json.JsonProperty("Longitude", Required = Newtonsoft.Json.Required.Always)]
        public double Longitude { get; set; }
        
        public string AddressText => $"{StreetName}, {StreetNumber}\n{(District.HasValue() && District != "." ? District + "\n" : "")}{CityName}/{StateCode}";
        public string AddressWithZipCodeText => $"{StreetName}, {StreetNumber}\n{District} - {ZipCode}\n{CityName}/{StateCode}";
    }


}
