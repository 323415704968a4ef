// Some files name these enums through the namespace, others as ApiEnums.X with only TordeVo.Models.Enums imported.
global using ApiEnums = TordeVo.Models.Enums.ApiEnums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace TordeVo.Models.Enums.ApiEnums;

/// <summary>
/// Enums of the API models; the API writes them as their names.
/// </summary>
[JsonConverter(typeof(StringEnumConverter))]
public enum ConvocationModelStatus { WaitingPayment, WaitingPaymentAuthorization, PaymentDenied, WaitingGoalkeepers, NoGoalkeepersFound, WaitingMatch, WaitingRate, Finished, Suspended }

[JsonConverter(typeof(StringEnumConverter))]
public enum ConvocationGoalkeeperModelStatus { Pending, Waiting, Accepted, Rejected, Canceled, Suspended, Unavailable, UnavailableAccepted }

[JsonConverter(typeof(StringEnumConverter))]
public enum ConvocationGoalkeeperModelGenre { Male, Female }

/// <summary>
/// The level icons are named by these numbers.
/// </summary>
[JsonConverter(typeof(StringEnumConverter))]
public enum ConvocationModelLevel { Nenhum = 0, Easy = 1, Medium = 2, Hard = 3 }

[JsonConverter(typeof(StringEnumConverter))]
public enum ConvocationModelGender { Male, Female }

[JsonConverter(typeof(StringEnumConverter))]
public enum GoalkeeperModelStatus { NotVerified, DocumentPending, OnVerification }

[JsonConverter(typeof(StringEnumConverter))]
public enum GoalkeeperModelGenre { Male, Female }

[JsonConverter(typeof(StringEnumConverter))]
public enum GoalkeeperInboundModelGenre { Male, Female }

[JsonConverter(typeof(StringEnumConverter))]
public enum GoalkeeperModelAvailability { Available, Unavailable }

[JsonConverter(typeof(StringEnumConverter))]
public enum GoalkeeperModelLevel { }

[JsonConverter(typeof(StringEnumConverter))]
public enum BankAccountModelType { Checking, Saving }

[JsonConverter(typeof(StringEnumConverter))]
public enum BankAccountInboundModelType { Checking, Savings }

[JsonConverter(typeof(StringEnumConverter))]
public enum DeviceTokenInboundModelType { Firebase, Apns }

[JsonConverter(typeof(StringEnumConverter))]
public enum DeviceTokenModelType { }

[JsonConverter(typeof(StringEnumConverter))]
public enum NotificationModelType { Info, Sucess }

[JsonConverter(typeof(StringEnumConverter))]
public enum ConvocationInboundModelPaymentMethod { CreditCard, Pix }

[JsonConverter(typeof(StringEnumConverter))]
public enum VoucherValidateModelStatus { Available, Unavailable, Invalid, Expired, Blocked }

public enum PushNotificationType { Null }

public enum CepSearchError { None, InvalidCep, ApiError }

// Query filters of the convocation, availability and support-ticket calls.
// All names no status, so it filters nothing.
public enum Status { All, WaitingGoalkeepers, WaitingMatch, WaitingRate, Finished }
public enum Status2 { All, Waiting, Accepted }
public enum Status3 { Available, Unavailable }
public enum StatusConvocation { All, WaitingMatch, WaitingRate, Finished }
public enum Anonymous { }
