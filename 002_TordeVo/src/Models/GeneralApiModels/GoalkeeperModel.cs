using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using FluentValidation;
using System;
using TordeVo.Common.Extensions;
using TordeVo.Models.Enums.ApiEnums;
namespace TordeVo.Models.GeneralApiModels
{
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.3.11.0 (Newtonsoft.Json v12.0.0.0)")]
    public class GoalkeeperModel 
    {
        [JsonProperty("Id", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string? Id { get; set; }

        [JsonProperty("Name", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string? Name { get; set; }

        [JsonProperty("NickName", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string? NickName { get; set; }

        [JsonProperty("ImageUrl", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string? ImageUrl { get; set; }

        [JsonProperty("Email", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string? Email { get; set; }

        [JsonProperty("PhoneNumber", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string? PhoneNumber { get; set; }

        [JsonProperty("Genre", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public GoalkeeperModelGenre? Genre { get; set; }

        [JsonProperty("DateOfBirth", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? DateOfBirth { get; set; }

        [JsonProperty("DistanceService", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? DistanceService { get; set; }

        [JsonProperty("Address", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public AddressModel? Address { get; set; }

        [JsonProperty("BankAccount", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public BankAccountModel? BankAccount { get; set; }

        [JsonProperty("Status", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public GoalkeeperModelStatus? Status { get; set; }

        [JsonProperty("FirstConvocationId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? FirstConvocationId { get; set; }

        [JsonProperty("Availability", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public GoalkeeperModelAvailability? Availability { get; set; }

        [JsonProperty("Level", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public GoalkeeperModelLevel? Level { get; set; }

        [JsonProperty("QuizzApproved", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? QuizzApproved { get; set; }

        [JsonProperty("QuizzLastTryDateTime", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? QuizzLastTryDateTime { get; set; }

        [JsonProperty("QuizzCountTry", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? QuizzCountTry { get; set; }

        [JsonProperty("IsLocked", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? IsLocked { get; set; }

        public bool IsRandom => string.IsNullOrWhiteSpace(Id);
        public int Position { get; internal set; }
        public bool HasImage => !string.IsNullOrWhiteSpace(ImageUrl);
        public string NameAndNickName => $"{Name}{(string.IsNullOrWhiteSpace(NickName) ? "" : $" ({NickName})")}";
        public bool HasDefaultBankAccount => BankAccount != null && (BankAccount.AccountNumber == "0000000" && string.IsNullOrEmpty(BankAccount.PixKey) || !BankAccount.AccountNumber.HasValue());

    }
}
