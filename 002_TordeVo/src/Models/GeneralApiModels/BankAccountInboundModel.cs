namespace TordeVo.Models.GeneralApiModels
{
    using TordeVo.Models.Enums.ApiEnums;
    using TordeVo.Common.Extensions;
    using System;
    using System.ComponentModel.DataAnnotations;
    
    
    /// <summary>
    /// Dados da Conta Bancária
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.3.11.0 (Newtonsoft.Json v12.0.0.0)")]
    public class BankAccountInboundModel : object 
    {
        
        /// <summary>
        /// Opcional - Nome do Banco a ser exibido para o cliente
        /// </summary>
        [Newtonsoft.Json.JsonProperty("BankName", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public string? BankName { get; set; }
        
        /// <summary>
        /// Número do Banco
        /// </summary>
        [Newtonsoft.Json.JsonProperty("BankNumber", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings=true)]
        public string BankNumber { get; set; } = default!;
        
        /// <summary>
        /// Número da Agência
        /// </summary>
        [Newtonsoft.Json.JsonProperty("BranchNumber", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings=true)]
        public string BranchNumber { get; set; } = default!;
        
        /// <summary>
        /// Dígito Validador da Agência
        /// </summary>
        [Newtonsoft.Json.JsonProperty("BranchCheckNumber", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public string? BranchCheckNumber { get; set; }
        
        /// <summary>
        /// Número da Conta
        /// </summary>
        [Newtonsoft.Json.JsonProperty("AccountNumber", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings=true)]
        public string AccountNumber { get; set; } = default!;
        
        /// <summary>
        /// Dígito da Conta. Campo 'X' para quando não há dígito. Deve-se enviar um zero quando o número de dígitos da conta for menor do que o esperado pelo banco;
        /// </summary>
        [Newtonsoft.Json.JsonProperty("AccountCheckNumber", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings=true)]
        public string AccountCheckNumber { get; set; } = default!;
        
        /// <summary>
        /// Complemento para números de conta específicos de alguns bancos
        /// </summary>
        [Newtonsoft.Json.JsonProperty("AccountComplementNumber", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public string? AccountComplementNumber { get; set; }
        
        /// <summary>
        /// Tipo da Conta Bancária
        /// </summary>
        [Newtonsoft.Json.JsonProperty("Type", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public BankAccountInboundModelType? Type { get; set; }
        
        /// <summary>
        /// Chave PIX cadastrada na conta
        /// </summary>
        [Newtonsoft.Json.JsonProperty("PixKey", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public string? PixKey { get; set; }
        
        /// <summary>
        /// Documento do Titular da Conta
        /// </summary>
        [Newtonsoft.Json.JsonProperty("HolderDocument", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings=true)]
        public string HolderDocument { get; set; } = default!;
    }
}
