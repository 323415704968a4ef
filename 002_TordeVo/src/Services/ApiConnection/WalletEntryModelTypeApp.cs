/*
 * Lists wallet entry kinds with fixed numbers. EnumMember sets the text that enum-aware
 * serializers use, and Reverted and Cashback are numbered 50 and 60.
 */
using System.Runtime.Serialization;

namespace TordeVo.Services.ApiConnection;

public enum WalletEntryModelTypeApp
{
    [EnumMember(Value = "Comission")]
    Comission = 0,
    [EnumMember(Value = "BankTransfer")]
    BankTransfer = 1,
    [EnumMember(Value = "P2PTransfer")]
    P2PTransfer = 2,
    [EnumMember(Value = "CashIn")]
    CashIn = 3,
    [EnumMember(Value = "Payment")]
    Payment = 4,
    [EnumMember(Value = "Reverted")]
    Reverted = 50,
    [EnumMember(Value = "Cashback")]
    Cashback = 60
}
