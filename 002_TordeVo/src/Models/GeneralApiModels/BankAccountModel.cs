/*
 * Bank account data as nullable properties: bank, branch and account numbers with separate
 * check-digit strings, an account type, a Pix key, and the holder's document and name.
 */
using TordeVo.Models.Enums.ApiEnums;

namespace TordeVo.Models.GeneralApiModels;

public class BankAccountModel
{
    public string? BankNumber { get; set; }
    public string? BankName { get; set; }
    public string? BranchNumber { get; set; }
    public string? BranchCheckNumber { get; set; }
    public string? AccountNumber { get; set; }
    public string? AccountCheckNumber { get; set; }
    public BankAccountModelType? Type { get; set; }
    public string? PixKey { get; set; }
    public string? HolderDocument { get; set; }
    public string? HolderName { get; set; }
}
