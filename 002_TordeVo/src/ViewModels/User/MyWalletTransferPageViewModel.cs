/*
 * Runs the page where the user moves wallet balance out to a saved bank account or Pix key. On
 * initialization it fills the banking details from the current user's stored goalkeeper data, then
 * fetches the balance and the transfer limit in parallel. Each fetch calls UpdateValues, which
 * computes the maximum request only once both values are known. ExecuteCommand dispatches by a
 * string option to fill the maximum, start a transfer or open the bank account page. Coming back
 * to this page re-reads the banking details. A successful transfer clears the figures, reloads
 * them and publishes a wallet event.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using TordeVo.Common.Extensions;
using TordeVo.Services.ApiConnection;
using TordeVo.Services.ApiConnection.Interfaces;
using TordeVo.Helpers;
using Prism.Navigation;
using System.Threading.Tasks;
using TordeVo.Services;
using System.Linq;
using System.Collections.Generic;
using TordeVo.AppConfig;
using TordeVo.Extensions;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls;
using TordeVo.Models.Enums.ApiEnums;
using System;
using static TordeVo.Extensions.ValidationExtensions;
using TordeVo.Models.GeneralApiModels;
using WalletValues = TordeVo.Models.GeneralApiModels.WalletBalancesModel;
using Plugin.StoreReview;
using LocalizationResourceManager.Maui;
using TordeVo.Interfaces;
using TordeVo.PrismUtils;

namespace TordeVo.ViewModels.User;

public partial class MyWalletTransferPageViewModel : ViewModelBase, ICanGoBack
{
    #region Fields

    private readonly IApiServices _apiServices;
    private readonly ILocalizationResourceManager _loc;

    #endregion

    #region Observable Properties

    [ObservableProperty] private string? _cartId;
    [ObservableProperty] private decimal _cashbackMinimum;
    [ObservableProperty] private DataLoader<CacheItem<IEnumerable<QuizQuestion>>> _questionsDataLoader;
    [ObservableProperty] private decimal? _cartValue;
    [ObservableProperty] private decimal? _available;
    [ObservableProperty] private decimal? _availableLimit;
    [ObservableProperty] private WalletValues _walletValues;
    [ObservableProperty] private decimal? _walletPending;
    [ObservableProperty] private decimal _total;
    [ObservableProperty] private double? _advanceTax;
    /// <summary>
    /// Upper bound for a request: the smaller of balance and limit, set only by UpdateValues.
    /// </summary>
    [ObservableProperty] private decimal _maxRequestValue;
    [ObservableProperty] private decimal _requestValue;
    /// <summary>
    /// True only when both the balance and the limit are above zero; recomputed with
    /// MaxRequestValue.
    /// </summary>
    [ObservableProperty] private bool _canChangeRequestValue;
    /// <summary>
    /// Transfer refuses to run while this is false, showing a toast instead.
    /// </summary>
    [ObservableProperty] private bool _haveBankingMethod;
    [ObservableProperty] private string _bankAccountMessage;
    [ObservableProperty] private string _bank;
    [ObservableProperty] private string _branchNumber;
    [ObservableProperty] private string _accountType;
    [ObservableProperty] private string _accountNumber;
    [ObservableProperty] private string _selectBankText;
    [ObservableProperty] private string _userName;
    [ObservableProperty] private string _userDocument;
    [ObservableProperty] private bool _pixKeyVisible;
    [ObservableProperty] private bool _bankAccountVisible;
    /// <summary>
    /// Filled by Transfer with either the Pix key or the formatted account details, then placed in
    /// the confirmation message.
    /// </summary>
    [ObservableProperty] private string _bankTextPopUp;

    /// <summary>
    /// Looked up through the localization manager on every read rather than cached.
    /// </summary>
    string HaveBankAccountText => _loc["MyWalletTransferInfoBankAccountText"];
    string HavePixKeyText => _loc["MyWalletTransferInfoPixKeyText"];

    private string _pixKey;
    public string PixKey
    {
        get => _pixKey; 
        set
        { 
            SetProperty(ref _pixKey, value);
            OnPropertyChanged(nameof(_pixKey));
        }
    }

    string NoHaveBankingMethodText => _loc["MyWalletTransferRegisterBankAccountInfoText"];

    #endregion

    #region Commands

    public IAsyncRelayCommand ExecuteCommand { get; private set; }
    public IRelayCommand SelectBankCommand { get; private set; }

    #endregion

    #region Constructors

    public MyWalletTransferPageViewModel(INavigationService navigationService,
                                         IApiServices apiServices,
                                         ILocalizationResourceManager loc) : base(navigationService)
    {
        _apiServices = apiServices;
        _loc = loc;
        // The command parameter is the option string that Execute switches on.
        ExecuteCommand = new AsyncRelayCommand<string>(Execute);
        SelectBankCommand = new RelayCommand(SelectBank);
        // Clears any pending deep link as soon as the page model is created.
        PrisaviaSettings.DeepLink.Clear();
    }

    #endregion

    #region Overrides

    /// <summary>
    /// Waits for LoadValues, which fills the banking details first and then fetches balance and
    /// limit together.
    /// </summary>
    public override async void Initialize(INavigationParameters parameters)
    {
        base.Initialize(parameters);

        await LoadValues();
    }

    public override void OnNavigatedTo(INavigationParameters parameters)
    {
        var mode = parameters.GetNavigationMode();
        // Only a back navigation refreshes the banking details, for example after returning from
        // the bank account page. Balance and limit are not fetched again here.
        if (mode == NavigationMode.Back)
        {            
            CheckBankAccount();            
        }
    }

    #endregion

    #region Private Methods

    void CheckBankAccount()
    {
        UserName = PrisaviaSettings.User.Current.FullName;
        UserDocument = PrisaviaSettings.User.Current.CPF;

        var gk = PrisaviaSettings.User.Current?.Goalkeeper;

        // Without goalkeeper data, every banking property keeps its previous value, including
        // HaveBankingMethod.
        if (gk == null) return;

        // A banking method is a saved account that is not the default one, so the details branch
        // below runs only when there is one.
        HaveBankingMethod = gk.BankAccount != null && !(gk.HasDefaultBankAccount);

        if (HaveBankingMethod)
        {
            BankAccountMessage = gk.BankAccount.PixKey == null ? HaveBankAccountText : HavePixKeyText;

            // A Pix key wins over account details. The early return leaves Bank, BranchNumber and
            // the other account fields as they were.
            if (gk.BankAccount?.PixKey != null)
            {
                BankAccountMessage = HavePixKeyText;
                SelectBankText = _loc["RegisterBankAccountButtonText"];
                PixKey = gk.BankAccount.PixKey;
                PixKeyVisible = true;
                BankAccountVisible = false;
                return;
            }

            BankAccountMessage = HaveBankAccountText;
            Bank = $"{gk.BankAccount.BankNumber} - {gk.BankAccount.BankName}";
            // Check digits are appended only when present, e.g. branch "1234" with check "5" gives
            // "1234-5", and without a check it stays "1234". AccountNumber follows the same
            // pattern.
            BranchNumber = $"{gk.BankAccount.BranchNumber}{(gk.BankAccount.BranchCheckNumber.HasValue() ? "-" + gk.BankAccount.BranchCheckNumber : "")}";
            AccountNumber = $"{gk.BankAccount.AccountNumber}{(gk.BankAccount.AccountCheckNumber.HasValue() ? "-" + gk.BankAccount.AccountCheckNumber : "")}";
            // Any type other than Checking is labelled as savings.
            AccountType = gk.BankAccount.Type == BankAccountModelType.Checking ? 
                _loc["BankAccountTypeChecking"] : _loc["BankAccountTypeSavings"];
            SelectBankText = _loc["EditGenericButtonText"];
            BankAccountVisible = true;
            PixKeyVisible = false;
        }
        else
        {
            BankAccountMessage = NoHaveBankingMethodText;
            SelectBankText = _loc["RegisterBankAccountButtonText"];
        }
    }

    async Task Execute(string option)
    {
        // An option string not listed here does nothing.
        switch (option)
        {
            case "Transfer":
                await Transfer();
                break;
            case "MaximumValue":
                // Converts to cents, e.g. a maximum of 150.25 becomes a RequestValue of 15025,
                // which Transfer divides back to 150.25.
                RequestValue = MaxRequestValue * 100;
                break;
            case "ChangeBankAccount":
                await NavigationService.NavigateExAsync("UserGoalkeeperBankAccountPage");
                break;
        }
    }

    Task LoadValues()
    {
        CheckBankAccount();

        // Both requests run concurrently. Whichever finishes second is the one whose UpdateValues
        // call fills the maximum.
        return Task.WhenAll(GetBalance(), GetTransferLimit());
    }

    async Task GetBalance()
    {
        try
        {
            var balanceResult = await _apiServices.GetBalanceAsync();

            // Requires both a successful response and a non-null Current balance. Anything else is
            // handled as a load failure.
            if (balanceResult is { Success: true, Result.Current: not null })
            {
                Available = (decimal)balanceResult.Result.Current.Value;
                OnPropertyChanged(nameof(Available));
                UpdateValues();
            }
            else
            {
                Available = null;
                // The API message goes into the "try again later" text, and the user is sent back
                // off the page.
                await AppDialogService.ShowAlertAsync(string.Format(_loc["TryAgainLaterSuffixFormat"], balanceResult.Message),
                                                      _loc["WalletLoadBalanceErrorTitle"]);
                await NavigationService.GoBackAsync();
            }
        }
        catch (Exception ex)
        {
            // An exception is logged to analytics, shown as a generic error, and also leaves the
            // page.
            AnalyticsService.Instance.TrackException(ex); 
            await AppDialogService.ShowErrorAsync(_loc["WalletBalanceFetchFailMessage"]);
            await NavigationService.GoBackAsync();
        }
    }

    async Task GetTransferLimit()
    {
        var limit = await _apiServices.GetTransferLimitAsync();

        // On failure nothing is shown and AvailableLimit keeps its old value. If that value is
        // null, UpdateValues stays blocked.
        if (limit.Success)
        {
            AvailableLimit = (decimal)limit.Result;
            OnPropertyChanged(nameof(AvailableLimit));
            UpdateValues();
        }
    }

    void UpdateValues()
    {
        // Waits until both fetches have produced a value.
        if (Available is null || AvailableLimit is null)
            return;

        // E.g. a balance of 80 and a limit of 50 give a maximum of 50. A balance of 0 gives a
        // maximum of 0 and turns CanChangeRequestValue off.
        MaxRequestValue = Math.Min(AvailableLimit.Value, Available.Value);
        CanChangeRequestValue = Available > 0 && AvailableLimit > 0;
        // Lets bound controls re-query ExecuteCommand now that the values have changed.
        ExecuteCommand.NotifyCanExecuteChanged();
    }

    public async Task Transfer()
    {
        // A zero request is checked before the banking method, so it gets its own toast.
        if (RequestValue == 0)
        {
            await AppDialogService.ShowToastAsync(_loc["MyWalletTransferPageText4"]);
        }
        else if (!HaveBankingMethod)
        {
            await AppDialogService.ShowToastAsync(_loc["MyWalletTransferRegisterBankOrPixInfoText"]);
        }
        else 
        {
            // RequestValue is in cents (see "MaximumValue"); the payout call takes reais, as the
            // wallet page's transfer sends them.
            var valueToransfer = (double)RequestValue / 100;
            var banckAccount = PrisaviaSettings.User.Current.Goalkeeper;

            // Mirrors CheckBankAccount's precedence: a stored Pix key is shown instead of the
            // account fields.
            if (banckAccount.BankAccount?.PixKey != null)
            {
                BankTextPopUp = $"Chave Pix: {PixKey}";
            }
            else
            {
                var branchNumber = $"{banckAccount.BankAccount.BranchNumber}{(banckAccount.BankAccount.BranchCheckNumber.HasValue() ? "-" + banckAccount.BankAccount.BranchCheckNumber : "")}";
                var accountNumber = $"{banckAccount.BankAccount.AccountNumber}{(banckAccount.BankAccount.AccountCheckNumber.HasValue() ? "-" + banckAccount.BankAccount.AccountCheckNumber : "")}";
                var bank = $"{banckAccount.BankAccount.BankNumber} - {banckAccount.BankAccount.BankName}";
                var accountType = banckAccount.BankAccount.Type == BankAccountModelType.Checking ? "Corrente" : "Poupança";

                BankTextPopUp = $"Banco: {bank}\nAgência: {branchNumber}\nConta {accountType}: {accountNumber}";     
            }

            // The amount is formatted as reais and wrapped in green HTML, followed by the
            // destination text.
            var message = string.Format(_loc["TransferConfirmHtmlAltFormat"], valueToransfer.ToReais().ToHtmlGreenDark(), BankTextPopUp);
            var confirm = await AppDialogService.ConfirmAsync(message, _loc["MyWalletTransferPageTitle"]);

            // The payout is requested only when the dialog result equals its type's default value.
            if (confirm.Result == default)
            {
                var transferResult = await _apiServices.RescueBalanceAsync(valueToransfer);

                if (transferResult.Success)
                {
                    // Clearing both values makes UpdateValues wait until LoadValues has fetched
                    // both afresh.
                    Available = null;
                    AvailableLimit = null;
                    OnPropertyChanged(nameof(Available));
                    OnPropertyChanged(nameof(AvailableLimit));
                    RequestValue = 0;

                    await AppDialogService.ShowSuccessAsync(_loc["TransferRequestedSuccessHtmlMessage"], 
                                                            _loc["GenericSuccessShortTitle"]);
                    // Reloads the banking details, balance and limit after the success dialog
                    // closes.
                    await LoadValues();
                    // Notifies other subscribers that a wallet transfer went through.
                    AppUtils.PublishEvent<WalletTransferEvent>();

                    if (CrossStoreReview.IsSupported)
                    {
                        // The review request is marshalled to the main thread and is preceded by
                        // an analytics event.
                        await Microsoft.Maui.ApplicationModel.MainThread.InvokeOnMainThreadAsync(async () =>
                        {
                            AnalyticsService.Firebase?.LogEvent("prisavia_app_solicita_review");
                            await CrossStoreReview.Current.RequestReview(false);
                        });
                    }
                }
                else
                {
                    // On failure the server's message is shown and the entered amount is kept.
                    await AppDialogService.ShowAlertAsync(transferResult.Message);
                }
            }
        }
    }

    private async void SelectBank()
    {
    }

    /// <summary>
    /// Back navigation from this page is never blocked.
    /// </summary>
    public async Task<bool> CanGoBack()
    {
        return true;
    }

    #endregion
}
