namespace TordeVo.Services;

using System.Linq;
using System.Threading.Tasks;
using TordeVo.AppConfig;
using TordeVo.Models.Enums;
using TordeVo.Models.GeneralApiModels;
using TordeVo.Services.ApiConnection.Interfaces;
using TordeVo.Services.Interfaces;
using TordeVo.ViewModels;
using System.Text.RegularExpressions;
using BankAccountInboundModelType = TordeVo.Models.Enums.ApiEnums.BankAccountInboundModelType;
using BankAccountModelType = TordeVo.Models.Enums.ApiEnums.BankAccountModelType;

public partial class BankAccountService : IBankAccountService
{
    private readonly IApiServices _apiServices;

    public BankAccountService(IApiServices apiServices)
    {
        _apiServices = apiServices;
    }

    /// <summary>
    /// Saves bank account information. When PixKey is provided (non-empty), uses simplified preferences-based account.
    /// </summary>
    public async Task<bool> SaveBankAccountAsync(BankAccountInboundModel baim, string pix)
    {
        var pixKey = pix;

        // A non-empty PIX key replaces baim entirely with the placeholder account. baim is used
        // only when there is no PIX key.
        BankAccountInboundModel bankAccountToSend = !string.IsNullOrEmpty(pixKey)
            ? GetPreferencesBankAccount(pixKey)
            : baim;
        var result = await _apiServices.UpdateMyBankAccountAsync(bankAccountToSend);

        if (result.Success)
        {
            // The local copy is saved only after the API accepts it, and it stores exactly the
            // model that was sent.
            SetPreferencesBankAccount(bankAccountToSend, pixKey);
            await AppDialogService.ShowToastSuccess("Conta bancária atualizada!", 3);
            return true;
        }

        await AppDialogService.ShowAlertAsync(result.Message, "");
        return false;
    }

    /// <summary>
    /// Persists bank account locally and updates user data and pending check in the account details view model.
    /// </summary>
    private void SetPreferencesBankAccount(BankAccountInboundModel baim, string pixKey)
    {
        // Any type other than Checking maps to Saving. Requires PrisaviaSettings.User.Current to be
        // non-null.
        var bankAccountModel = new BankAccountModel
        {
            Type = baim.Type == BankAccountInboundModelType.Checking
                ? BankAccountModelType.Checking
                : BankAccountModelType.Saving,
            BranchNumber = baim.BranchNumber,
            AccountNumber = baim.AccountNumber,
            BankNumber = baim.BankNumber,
            AccountCheckNumber = baim.AccountCheckNumber,
            BankName = baim.BankName,
            HolderDocument = PrisaviaSettings.User.Current.CPF,
            HolderName = PrisaviaSettings.User.Current.FullName,
            PixKey = pixKey
        };

        PrisaviaSettings.User.Current.Goalkeeper.BankAccount = bankAccountModel;
        PrisaviaSettings.User.SaveUserData();
        ViewModels.User.AccountDetails.CheckPending();
    }

    /// <summary>
    /// Builds the API inbound model from preferences for the given PIX key (including API defaults).
    /// </summary>
    private BankAccountInboundModel GetPreferencesBankAccount(string pixKey)
    {
        // Fixed placeholder branch, account and bank values go with a PIX key. Only HolderDocument
        // and PixKey come from the user.
        return new BankAccountInboundModel
        {
            AccountNumber = "0",
            AccountCheckNumber = "",
            AccountComplementNumber = null,
            BranchNumber = "0000",
            BankName = null,
            BankNumber = "237",
            Type = BankAccountInboundModelType.Checking,
            HolderDocument = PrisaviaSettings.User.Current.CPF,
            PixKey = RemoveMask(pixKey)
        };
    }

    /// <summary>
    /// Removes mask from text except for email addresses.
    /// For emails, returns the text as is.
    /// </summary>
    private static string RemoveMask(string text)
    {
        // Email keys are kept as typed, and null or empty input is returned unchanged. Any other
        // key keeps digits only, for example "(11) 98765-4321" becomes "11987654321".
        if (string.IsNullOrEmpty(text) || IsValidEmail(text))
        {
            return text;
        }

        // Remove all non-numeric characters
        return new string(text.Where(char.IsDigit).ToArray());
    }

    private static bool IsValidEmail(string email)
    {
        return MyRegex().IsMatch(email);
    }

    /// <summary>
    /// Accepts exactly one '@', no whitespace, and at least one '.' after the '@'.
    /// </summary>
    [GeneratedRegex("^[^@\\s]+@[^@\\s]+\\.[^@\\s]+$")]
    private static partial Regex MyRegex();
}
