/*
 * Collects bank account details for a goalkeeper user, checks them with the ValidadorDeCC library,
 * and sends them to the API through IBankAccountService. Initialize receives the chosen bank from
 * navigation parameters and, when it matches the user's stored non-default account, prefills the
 * form from it. SelectBank opens the bank search page, and ShowDrawer and SelectAccountType drive
 * the account type drawer. Save either builds a BankAccountInboundModel and goes back to the
 * account page, or shows a dialog listing the reasons the data failed.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using FluentValidation;
using TordeVo.AppConfig;
using TordeVo.Extensions;
using TordeVo.Models.Enums;
using TordeVo.Models.GeneralApiModels;
using TordeVo.Services;
using TordeVo.Services.Interfaces;
using TordeVo.StaticData;
using Prism.Navigation;
using System;
using System.Linq;
using System.Threading.Tasks;
using ValidadorDeCC.Domain;

namespace TordeVo.ViewModels.User;

/// <summary>
/// ViewModel desta PageView.
/// Também herda de <see cref="ViewModelBase"/> exposta em "Patterns/MVVM"
/// </summary>
public partial class UserGoalkeeperBankAccountRegisterPageViewModel : ViewModelBase
{
    /// <summary>
    /// Used only by Save, to send the finished account model to the API.
    /// </summary>
    private readonly IBankAccountService _bankAccountService;

    #region Props

    [ObservableProperty]
    private string _accountDigit;

    [ObservableProperty]
    private string _branchDigit;

    [ObservableProperty]
    private string _accountNumber;

    [ObservableProperty]
    private string _branchNumber;

    /// <summary>
    /// Set in Initialize from the navigation parameters. Save reads its Code and Name for both
    /// validation and the outbound model.
    /// </summary>
    [ObservableProperty]
    private BankCode _selectedBank;

    /// <summary>
    /// Holds the display text "Corrente" or "Poupança". Save maps "Corrente" to Checking and any
    /// other non-empty text to Savings.
    /// </summary>
    [ObservableProperty]
    private string _accountType;

    /// <summary>
    /// Set to true by ShowDrawer and back to false once SelectAccountType runs.
    /// </summary>
    [ObservableProperty]
    private bool _isShowingDrawer;
    #endregion


    #region Commands

    public IAsyncRelayCommand SaveCommand { get; private set; }

    public IRelayCommand<string> SelectAccountTypeCommand { get; private set; }
    public IAsyncRelayCommand SelectBankCommand { get; private set; }
    public IRelayCommand ShowDrawerCommand { get; private set; }

    #endregion

    // Construtora
    public UserGoalkeeperBankAccountRegisterPageViewModel(INavigationService navigationService, IBankAccountService bankAccountService) : base(navigationService)
    {
        _bankAccountService = bankAccountService;
        // Save can run only while the base class's CanExecute is true.
        SaveCommand = new AsyncRelayCommand(Save, () => CanExecute);
        SelectAccountTypeCommand = new RelayCommand<string>(SelectAccountType);
        SelectBankCommand = new AsyncRelayCommand(SelectBank);
        ShowDrawerCommand = new RelayCommand(ShowDrawer);
    }

    public override void Initialize(INavigationParameters parameters)
    {
        base.Initialize(parameters);
        SelectedBank = parameters.GetValueOfType<BankCode>();

        // When no bank was passed and SelectedBank is null, the form is left untouched.
        if (SelectedBank !=null)
        {
            // Falling back to "" makes the code comparison below fail, rather than throw, when the
            // user has no stored account.
            var currentAccountNumber = PrisaviaSettings.User.Current?.Goalkeeper?.BankAccount?.BankNumber ?? "";
            // Prefills only for a stored account that is not the default and whose bank number
            // equals the chosen code. For example, stored "X" with chosen "X" loads the branch,
            // account and digit, while any other bank leaves the fields empty.
            if ((PrisaviaSettings.User.Current?.Goalkeeper?.HasDefaultBankAccount is false) && (SelectedBank.Code == currentAccountNumber))
            {
                var currentBankAccount = PrisaviaSettings.User.Current?.Goalkeeper?.BankAccount;
                
                BranchNumber = currentBankAccount.BranchNumber;
                AccountNumber = currentBankAccount.AccountNumber;
                AccountDigit = currentBankAccount.AccountCheckNumber;
                
                // Produces the same display strings that Save maps back to the inbound enum.
                AccountType = currentBankAccount.Type == ApiEnums.BankAccountModelType.Checking ? "Corrente" : "Poupança";
            }
        }
    }

    public override async void OnNavigatedTo(INavigationParameters parameters)
    {
        base.OnNavigatedTo(parameters);
    }

    private async Task Save()
    {
        // The disposable returned by Execute.Block stays alive until Save returns.
        using var _ = Execute.Block(this);

        // Definição do validador com base na dll ValidadorDeCC
        BankAccount bankValidator = new();
        // Null inputs become "" so the validator always gets strings. BranchDigit is read only
        // here and is not sent to the API.
        ContaBanco contaBanco = new() { bankNumber = SelectedBank.Code, accountCheckNumber = AccountDigit ?? "", accountNumber = AccountNumber ?? "", agencyNumber = BranchNumber ?? "", agencyCheckNumber = BranchDigit ?? "" };

        // Roda a validação na dll ValidadorDeCC
        ContaBanco validatedBank = bankValidator.validate(contaBanco, false);
        // The account type is checked separately, because the library validates only the numbers.
        bool isAccountTypeSelected = !string.IsNullOrEmpty(AccountType);

        // Consulta se houve um "pass" na validação da dll.
        if (validatedBank.valido && isAccountTypeSelected)
        {
            // For users who are not goalkeepers, valid data leads to nothing being sent and no
            // navigation.
            if (PrisaviaSettings.User.IsGoalkeeper)
            {
                // Coleta os dados do usuário na página
                ApiEnums.BankAccountInboundModelType type = AccountType == "Corrente" ? ApiEnums.BankAccountInboundModelType.Checking : ApiEnums.BankAccountInboundModelType.Savings;
                BankAccountInboundModel bankAccountInboundModel = new BankAccountInboundModel 
                {
                    AccountNumber = AccountNumber,
                    AccountCheckNumber = AccountDigit,
                    BranchNumber = BranchNumber,
                    BankName = SelectedBank.Name,
                    BankNumber = SelectedBank.Code,
                    Type = type,
                    HolderDocument = PrisaviaSettings.User.Current.CPF
                };

                // Envia para a API e...
                // Redireciona para a página inicial
                if (await _bankAccountService.SaveBankAccountAsync(bankAccountInboundModel, null))
                    await NavigationService.GoBackToAsync(nameof(Views.User.UserGoalkeeperBankAccountPage));
            }
            
        }
        // Em caso de '!passa' na validação, envia o motivo.
        else
        {
            // If Erros is null the list is null and is replaced by an empty one. For example, one
            // error "a" plus a missing type gives "• a\n• Selecione o tipo da conta.".
            var messages = validatedBank.Erros?.Select(x => "• " + x.description).ToList();
            messages ??= new();
            if (!isAccountTypeSelected)
            {
                messages.Add("• Selecione o tipo da conta.");
            }

            await AppDialogService.ShowErrorAsync(string.Join("\n", messages), "Dados inválidos");
        }
    }

    private async Task SelectBank()
    {
        await NavigationService.NavigateExAsync(nameof(Views.Search.BanksPage));
    }

    private void ShowDrawer() => IsShowingDrawer = true;

    /// <summary>
    /// The string comes from the view as the command parameter and closes the drawer.
    /// </summary>
    private void SelectAccountType(string accountType)
    {
        IsShowingDrawer = false;
        AccountType = accountType;
    }

    /// <summary>
    /// Declares no rules; it only offers static length checks keyed by bank code.
    /// </summary>
    public class UserGoalkeeperBankAccountRegisterPageViewModelValidator : AbstractValidator<UserGoalkeeperBankAccountRegisterPageViewModel>   
    {
        public static bool IsBranchValid(string code, string branchWithDigit)
        {
            // A null string makes length null, and null == 5 or null == 4 is false, so null fails.
            var length = branchWithDigit?.Length;
            if (code == "001")
            {
                return length == 5;
            }
            return length == 4;
        }

        public static bool IsAccountValid(string code, string accountWithDigit)
        {

            var length = accountWithDigit?.Length;

            // Bounds per code: "001" 1–10, "033" exactly 9, "237" 1–8, "341" exactly 6, and "104"
            // and any other code 1–12. A null string fails every case, since lifted comparisons
            // with null are false.
            switch (code)
            {
                case "001":
                    return length <= 10 && length >= 1;

                case "033":
                    return length == 9;

                case "237":
                    return length <= 8 && length >= 1;

                case "341":
                    return length == 6;

                case "104":
                    return length <= 12 && length >= 1;

                default:
                    return length <= 12 && length >= 1;
            }
        }
    }
}
