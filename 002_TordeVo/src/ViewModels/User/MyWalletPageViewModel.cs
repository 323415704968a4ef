/*
 * Drives a wallet screen. It loads balances from the API service, derives the amounts and texts
 * the view shows, and routes string options from two commands to navigation, dialogs, a refund
 * call or a bank transfer. On each navigation, HandleNavigationAsync reloads values depending on
 * the navigation mode. In parallel, a fire-and-forget banner refresh, guarded by a one-slot
 * semaphore and a cancellation token source, finds the earliest future release among statement
 * entries and pending transfers. LoadValues fetches the balance, the cashback balance and the
 * cashback minimum in that order, and a WalletTransferEvent subscription re-runs it, which a
 * successful refund triggers.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using TordeVo.AppConfig;
using TordeVo.Controls;
using TordeVo.Extensions;
using TordeVo.Models.Enums;
using TordeVo.Models.Enums.ApiEnums;
using TordeVo.Models.GeneralApiModels;
using TordeVo.PrismUtils;
using TordeVo.Services;
using TordeVo.Services.ApiConnection.Interfaces;
using TordeVo.Services.Interfaces;
using TordeVo.Views.Convocation;
using TordeVo.Views.User;
using Plugin.StoreReview;
using Prism.Navigation;
using System.Globalization;
using TordeVo.Common.Extensions;
using LocalizationResourceManager.Maui;

namespace TordeVo.ViewModels.User;

public partial class MyWalletPageViewModel : ViewModelBase
{
    #region Services
    private readonly IApiServices _apiServices;
    private readonly IReviewService _reviewService;
    /// <summary>
    /// Localized strings are looked up by key; the banner templates are later split on their first
    /// "{0}" to place the formatted amount between two text runs.
    /// </summary>
    private readonly ILocalizationResourceManager _loc;
    #endregion

    #region Propagação de estados
    /// <summary>
    /// Token for the banner refresh that is currently running; OnNavigatedTo cancels it before
    /// starting another, so an earlier run stops at its next cancellation check.
    /// </summary>
    private CancellationTokenSource? _bannerCts;
    #endregion

    #region Properties Aspects
    [ObservableProperty] private decimal _cashbackMinimum;
    [ObservableProperty] private BalanceModel _currentValuesOld;
    [ObservableProperty] private WalletBalancesModel _currentValues;
    [ObservableProperty] private decimal? _available;
    [ObservableProperty] private decimal? _pending;
    [ObservableProperty] private decimal? _futcred;

    /// <summary>
    /// The setter always re-queries AskToTransferCommand, because the "Transfer" and
    /// "Reimbursement" options are enabled only while this flag is true.
    /// </summary>
    public bool HaveAvailableBalance
    {
        get => _haveAvailableBalance;
        set
        {
            SetProperty(ref _haveAvailableBalance, value);
            AskToTransferCommand.NotifyCanExecuteChanged();
        }
    }

    [ObservableProperty] private decimal? _received;

    /// <summary>
    /// Lifted nullable addition, so the result is null if any of the three parts is null; e.g.
    /// cashback 10, available 5, pending 2 gives 17. Nothing raises its change notification
    /// automatically; UpdateAvailableForVoucher does that once all three are known.
    /// </summary>
    public decimal? AvailableForVoucher
    {
        get
        {
            var a = (CashbackBalance + Available);
            var b = Pending;
            return (a + b);
        }
    }

    [ObservableProperty] private bool _isShowingDrawer;
    [ObservableProperty] private bool _isElite;
    [ObservableProperty] private bool _hasCashin;
    [ObservableProperty] private decimal? _cashbackBalance;
    [ObservableProperty] private string _availableForVoucherText;
    [ObservableProperty] private bool _isInsufficientCashback;
    [ObservableProperty] private bool _walletVoucherRequestPageOpen;
    [ObservableProperty] private bool _havePendingBalance;

    [ObservableProperty] private bool _isBannerVisible;
    [ObservableProperty] private DateTimeOffset? _nextReleaseAtUtc;
    [ObservableProperty] private double? _nextReleaseAmount;
    [ObservableProperty] private string _bannerPrefix;
    [ObservableProperty] private string _bannerAmount;
    [ObservableProperty] private string _bannerSuffix;

    #endregion
    #region Commands

    public IAsyncRelayCommand<string> AskToTransferCommand { get; private set; }
    public IAsyncRelayCommand<string> ExecuteCommand { get; private set; }
    #endregion

    public MyWalletPageViewModel(
        INavigationService navigationService,
        IApiServices apiServices,
        IReviewService reviewService,
        ILocalizationResourceManager loc)
        : base(navigationService)
    {
        _apiServices = apiServices;
        _reviewService = reviewService;
        _loc = loc;

        #region PubSubEvents
        // The event may arrive from any thread, so the reload is queued onto the main thread
        // rather than awaited here.
        ExecuteOnPubSubEvent<WalletTransferEvent>(() =>
        {
            MainThread.BeginInvokeOnMainThread(async () => { await LoadValues(); });
        });
        #endregion

        // CanExecute predicate: only the two money-moving options depend on available balance; any
        // other option, including null, is always enabled.
        AskToTransferCommand = new AsyncRelayCommand<string>(AskToTransfer, (option) =>
        {
            return option switch
            {
                "Transfer" => HaveAvailableBalance,
                "Reimbursement" => HaveAvailableBalance,
                _ => true,
            };
        });

        ExecuteCommand = new AsyncRelayCommand<string>(Execute);
    }



    /// <summary>
    /// At this point no values are loaded, so CashbackMinimum is 0 and SetAvailableMessage picks
    /// the purchases-total format text.
    /// </summary>
    public override void Initialize(INavigationParameters parameters)
    {
        base.Initialize(parameters);
        IsElite = false;
        SetAvailableMessage();


    }
    public override void OnNavigatedTo(INavigationParameters parameters)
    {
        base.OnNavigatedTo(parameters);
        // Dispatching defers the navigation handling until after OnNavigatedTo returns; if the
        // current thread has no dispatcher, nothing is handled. Exceptions are only tracked, not
        // rethrown.
        Microsoft.Maui.Dispatching.Dispatcher.GetForCurrentThread()?.Dispatch(async () =>
        {
            try
            {
                await HandleNavigationAsync(parameters);
            }
            catch (Exception e)
            {
                AnalyticsService.Instance.TrackException(e);
            }
        });

        // Inicia/atualiza o banner de próximo lançamento em paralelo
        _bannerCts?.Cancel();
        _bannerCts = new CancellationTokenSource();
        // Not awaited, so the banner loads independently of the balance reload.
        _ = RefreshBannerAsync(_bannerCts.Token);
    }


    // Estado de controle
    private bool _haveAvailableBalance;
    /// <summary>
    /// One slot, taken with a zero timeout: a refresh started while another still holds the gate
    /// returns immediately instead of queuing.
    /// </summary>
    private readonly SemaphoreSlim _bannerGate = new(1, 1);

    // === Banner: carrega 1ª LIBERAÇÃO e 1ª TRANSFERÊNCIA, usa SEMPRE a que tiver a data MENOR ===
    private async Task RefreshBannerAsync(CancellationToken ct)
    {
        // evita concorrência de chamadas
        if (!await _bannerGate.WaitAsync(0, ct))
            return;

        try
        {
            // Estado inicial (sem banner)
            IsBannerVisible = false;
            BannerPrefix = string.Empty;
            BannerAmount = string.Empty;
            BannerSuffix = string.Empty;
            NextReleaseAtUtc = null;
            NextReleaseAmount = null;

            // The statement window runs from a fixed early start date to one month after the local
            // now, so entries released up to a month ahead are included.
            var now = DateTime.Now;
            var statementStart = new DateTime(2016, 1, 1);
            var statementEnd = now.AddMonths(1);
            var templateFirst = _loc["FirstMatchValueAvailableMessage"];
            var templateTransfer = _loc["TransferValueAvailableMessage"];
            
            
            // Both requests start here and run concurrently; neither is awaited individually.
            var vs = _apiServices.GetWalletStatementAsync(
                statementStart,
                statementEnd,
                "0", "", 0, 1, ct);

            var vst = _apiServices.GetPendingTransfersAsync(ct);

            // The 1.5 s timeout caps how long the banner waits. Because the delay shares the
            // token, cancellation also completes it, and the method takes the same early return.
            // Requests still running are simply ignored.
            var timeout = Task.Delay(TimeSpan.FromSeconds(1.5), ct);
            var finished = await Task.WhenAny(Task.WhenAll(vs, vst), timeout);
            if (finished == timeout)
                return; // sem dado no prazo; banner segue oculto

            // Covers cancellation that happens after both requests finished.
            ct.ThrowIfCancellationRequested();

            // Both tasks are complete here; if one faulted, reading Result throws and the general
            // catch hides the banner.
            var walletStatementResult = vs.Result;
            var transfersResult = vst.Result;

            // Junta as duas fontes em uma lista de (data, valor, template)
            var all = new List<(DateTime dt, double amount, string template)>();

            // Only successful responses with a list contribute, and entries without a release time
            // are dropped. Each entry carries its template so the banner text says which source it
            // came from.
            if (walletStatementResult is { Success: true, Result: not null })
            {
                all.AddRange(walletStatementResult.Result
                    .Where(x => x.ReleaseDateTime.HasValue)
                    .Select(x => (dt: x.ReleaseDateTime!.Value.DateTime, amount: (double)x.Amount.Value, template: templateFirst)));
            }

            if (transfersResult is { Success: true, Result: not null })
            {

                all.AddRange(transfersResult.Result
                    .Where(x => x.ReleaseDateTime.HasValue)
                    .Select(x => (dt: x.ReleaseDateTime!.Value.DateTime, amount: (double)x.Amount.Value, template: templateTransfer)));
            }

            // Agora usamos SEMPRE o item que tiver a data MENOR do conjunto unido
            var nowUtc = DateTimeOffset.UtcNow;
            // The offset-less clock time from .DateTime has an unspecified kind, so converting it
            // to DateTimeOffset reads it in the device's local zone before comparing with UTC now.
            // Only future entries count. OrderBy is stable, so on equal times a statement entry,
            // added first, wins over a transfer.
            var first = all
                .Where(c => (DateTimeOffset)c.dt > nowUtc)
                .OrderBy(c => c.dt)
                .FirstOrDefault();

            DateTimeOffset? nextReleaseNullable = null;
            double? amountNullable = null;
            string? templateNullable = null;

            // With no future entry, FirstOrDefault yields the default tuple, and the banner stays
            // hidden.
            if (first != default)
            {
                // An unspecified-kind DateTime gets the device's local offset here.
                nextReleaseNullable = new DateTimeOffset(first.dt);
                amountNullable = first.amount;
                templateNullable = first.template;
            }

            // Atualiza a UI (não publica estado: só exibição)
            var visible = nextReleaseNullable != null;
            // Property updates for display happen on the main thread; the reset at the top ran on
            // whatever thread called the method.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                NextReleaseAtUtc = nextReleaseNullable;
                NextReleaseAmount = amountNullable;
                IsBannerVisible = visible;

                if (visible && templateNullable is not null && amountNullable.HasValue)
                {
                    var amount = amountNullable.Value.ToString("C", CultureInfo.CurrentCulture);
                    // Splits at most once: "Next {0} soon" gives prefix "Next " and suffix "
                    // soon". A template without "{0}" becomes the whole prefix with an empty
                    // suffix.
                    var parts = templateNullable.Split(["{0}"], 2, StringSplitOptions.None);
                    var prefix = parts.Length > 0 ? parts[0] : string.Empty;
                    var suffix = parts.Length > 1 ? parts[1] : string.Empty;

                    BannerPrefix = prefix;
                    BannerAmount = amount;
                    BannerSuffix = suffix;
                }
                else
                {
                    BannerPrefix = string.Empty;
                    BannerAmount = string.Empty;
                    BannerSuffix = string.Empty;
                }
            });
        }
        catch (OperationCanceledException)
        {
        }
        catch (Exception e)
        {
            // Any other failure is tracked and leaves the banner hidden.
            AnalyticsService.Instance.TrackException(e);
            IsBannerVisible = false;
        }
        finally
        {
            // The gate is released only while it is held, which is the case whenever the
            // zero-timeout wait succeeded.
            if (_bannerGate.CurrentCount == 0)
                _bannerGate.Release();
        }
    }
    #region Métodos

    /// <summary>
    /// The order matters: the balance sets Available and Pending, the cashback balance completes
    /// AvailableForVoucher, and the minimum comes last so the final SetAvailableMessage sees all
    /// values. With ConfigureAwait(false), later steps may continue off the UI thread.
    /// </summary>
    private async Task LoadValues()
    {
        await GetBalance().ConfigureAwait(false);
        await GetCashbackBalance().ConfigureAwait(false);
        await GetCashbackMinimum().ConfigureAwait(false);

        var a = PrisaviaSettings.IsGoalkeeper;
    }

    private async Task GetBalance()
    {
        try
        {
            // Goalkeeper users see available and pending separately. Everyone else sees them
            // merged: available 30 and pending 20 become Available 50 and Pending 0, so
            // HaveAvailableBalance is true and HavePendingBalance is false.
            var result = await _apiServices.GetWalletBalancesAsync();
            if (result is not null && result.Success && result.Result != null)
            {
                CurrentValues = result.Result;
             
                if(PrisaviaSettings.IsGoalkeeper)
                {
                    Available = (decimal)result.Result.Available!;
                    Pending = (decimal)result.Result.Pending!;
                }
                else
                {
                    var available = result.Result.Available;
                    var pending = result.Result.Pending;
                    var availableDelayed = available + pending;
                    Available = (decimal)availableDelayed!;
                    Pending = 0;
                }

                Futcred = (decimal)result.Result.Futcred!;
                HaveAvailableBalance = Available > 0;
                HavePendingBalance = Pending > 0;
                UpdateAvailableForVoucher();
            }
            else
            {
                // An unsuccessful result shows the server message and leaves the page.
                await AppDialogService.ShowAlertAsync(result.Message, _loc["WalletLoadBalanceErrorTitle"]);
                await NavigationService.GoBackAsync();
            }
        }
        catch (Exception e)
        {
            AnalyticsService.Instance.TrackException(e);
            // Exceptions are tracked and reported with a generic error, and the page stays open.
            await AppDialogService.ShowErrorAsync(_loc["WalletLoadErrorMessage"], "");
        }
    }



    private async Task GetCashbackBalance()
    {
        // Not wrapped in try/catch, so an exception here leaves LoadValues and skips the minimum
        // fetch. An unsuccessful result changes nothing.
        var result = await _apiServices.GetCashbackBalanceAsync();
        if (result.Success)
        {
            CashbackBalance = (decimal)result.Result;
            UpdateAvailableForVoucher();
            SetAvailableMessage();
        }
    }

    private async Task GetCashbackMinimum()
    {
        var result = await _apiServices.GetPaymentMinAsync();
        if (result.Success)
        {
            // The minimum is stored in the shared user settings and mirrored here;
            // SetAvailableMessage compares against the stored copy and also checks this property.
            PrisaviaSettings.User.Current.CashbackMinimum = (decimal)result.Result;
            CashbackMinimum = PrisaviaSettings.User.Current.CashbackMinimum;
            SetAvailableMessage();
        }
    }

    /// <summary>
    /// With minimum 20: cashback 25 gives the plain label; cashback 10 gives the format text and
    /// marks cashback insufficient; cashback 0 gives the format text without that mark. Null
    /// cashback makes the lifted comparison false, so the format text is used.
    /// IsInsufficientCashback is left unchanged when cashback is null or the minimum is not
    /// positive.
    /// </summary>
    private void SetAvailableMessage()
    {
        var message = $"";
        if (CashbackMinimum <= 0 || !(CashbackBalance >= PrisaviaSettings.User.Current.CashbackMinimum))
        {
            AvailableForVoucherText = string.Format(_loc["WalletPurchasesTotalInfoFormat"], message);
        }
        else
        {
            AvailableForVoucherText = _loc["WalletTotalInfoLabel"];
        }
        if (CashbackBalance.HasValue && CashbackMinimum > 0)
        {
            IsInsufficientCashback = CashbackBalance.Value > 0 && CashbackBalance.Value < CashbackMinimum;
        }
    }

    private void UpdateAvailableForVoucher()
    {
        // The notification fires only once all three inputs are loaded, so the view doesn't pick
        // up a null sum from partial data.
        if (Available != null && Pending != null && CashbackBalance != null)
        {
            OnPropertyChanged(nameof(AvailableForVoucher));
        }
    }

    private async Task AskToTransfer(string? option)
    {
        switch (option)
        {
            case "Transfer":
                await NavigationService.NavigateExAsync(nameof(MyWalletTransferPage));
                break;
            case "Reimbursement":
                // The refund runs only if the drag confirmation returns Accept. On success,
                // publishing WalletTransferEvent makes this view model reload its own balances
                // through the subscription set up in the constructor.
                PopupCloseArgs confirmationResult = await AppDialogService.ConfirmDragAsync(_loc["WalletRefundInfoText"], _loc["RefundTitle"], ConfirmationType.Accept, _loc["CancelGenericButtonText"]);
                if ((ConfirmationType)confirmationResult.Result == ConfirmationType.Accept)
                {
                    var resultRefund = await _apiServices.RefundAsync();
                    if (resultRefund.Success)
                    {
                        AppUtils.PublishEvent<WalletTransferEvent>();
                        await AppDialogService.ShowSuccessAsync(string.Format(_loc["RefundRequestedAmountFormat"], resultRefund.Result.ToReais().ToHtmlGreenDark()), _loc["RefundRequestedToast"]);
                        await _reviewService.RequestReviewAsync();
                    }
                    else if (resultRefund.Message is not null)
                    {
                        await AppDialogService.ShowAlertAsync(resultRefund.Message);
                    }
                }
                break;

            case "CashBackVelvobex":
                // Cleared again by HandleNavigationAsync when navigation comes back to this page.
                WalletVoucherRequestPageOpen = true;
                await NavigationService.NavigateExAsync(nameof(WalletVoucherRequestPage), ("from", nameof(WalletVoucherRequestPage)));
                break;

            case "CashBackConvocation":
                await NavigationService.NavigateExAsync(nameof(ConvocationPage), ("MyWalletPage", "CashBackConvocation"));
                break;
            case "AdvancePayment":
                await NavigationService.NavigateExAsync("AdvancePaymentRequestPage");
                break;
        }
    }

    /// <summary>
    /// Unrecognized options, including null, do nothing.
    /// </summary>
    private async Task Execute(string? option)
    {
        switch (option)
        {
            case "Transfer":
                await TransferValue();
                break;
            case "History":
                await NavigationService.NavigateExAsync(nameof(MyWalletHistoryPage));
                break;
            case "History2":
                if (PrisaviaSettings.IsRunningOnProductionEnviroment)
                {
                    await NavigationService.NavigateExAsync(nameof(MyWalletHistoryPage));
                    break;
                }
                // Outside production, the history page also receives a Test flag.
                await NavigationService.NavigateExAsync(nameof(MyWalletHistoryPage), ("Test", true));
                break;
            case "Cards":
                await NavigationService.NavigateExAsync(nameof(CreditCardsListPage));
                break;
            case "Balance":
                await NavigationService.NavigateExAsync(nameof(WalletVoucherRequestPage));
                break;
            case "Velvobex":
                LinkProcessor.Publish("https://www.velvobex.com.br/?utm_source=prisavia_app&utm_medium=menu_click&utm_campaign=prisavia_app");
                break;
            case "CashbackHelp":
                // The minimum is formatted as currency in the current culture.
                await AppDialogService.ShowAlertAsync(string.Format(_loc["CashbackMinToUseFormat"], PrisaviaSettings.User.Current.CashbackMinimum.ToString("C").ToHtmlGreenDark()), _loc["CashbackLabel"]);
                break;
        }
    }

    /// <summary>
    /// Nothing happens if balances were never loaded, and a non-positive available amount only
    /// shows a snackbar.
    /// </summary>
    private async Task TransferValue()
    {
        if (CurrentValues is not null)
        {
            if (CurrentValues.Available > 0)
            {
                // When this flag is true, the user gets the bank-account prompt and the transfer
                // stops there, whether or not they accept.
                if (PrisaviaSettings.User.Current.Goalkeeper?.HasDefaultBankAccount is true)
                {
                    PopupCloseArgs resultB = await AppDialogService.ConfirmAsync(_loc["BankAccountRegisterPromptMessage"], _loc["BankAccountTitle"]);
                    if ((ConfirmationType)resultB.Result == ConfirmationType.Accept)
                    {
                        await NavigationService.NavigateExAsync(nameof(UserGoalkeeperBankAccountPage));
                    }
                    return;
                }

                GoalkeeperModel? goalkeeper = PrisaviaSettings.User.Current.Goalkeeper;
                if (goalkeeper?.BankAccount is null)
                {
                    await AppDialogService.ShowErrorAsync(_loc["BankAccountNotRegisteredMessage"]);
                    return;
                }

                // A check digit is appended after a hyphen when present: branch "1234" with check
                // "5" becomes "1234-5".
                string branch = goalkeeper.BankAccount.BranchNumber + ((goalkeeper.BankAccount.BranchCheckNumber.HasValue()) ? "-" + goalkeeper.BankAccount.BranchCheckNumber : "");
                string account = goalkeeper.BankAccount.AccountNumber + ((goalkeeper.BankAccount.AccountCheckNumber.HasValue()) ? "-" + goalkeeper.BankAccount.AccountCheckNumber : "");
                string bank = (goalkeeper.BankAccount.BankNumber + " - " + goalkeeper.BankAccount.BankName);
                string type = goalkeeper.BankAccount.Type == BankAccountModelType.Checking ? _loc["BankAccountTypeChecking"] : _loc["BankAccountTypeSavings"];

                string block = string.Format(_loc["BankAccountBlockFormat"], bank, branch, type, account);
                PopupCloseArgs result = await AppDialogService.ConfirmAsync(string.Format(_loc["TransferConfirmHtmlFormat"], CurrentValues.Available!.Value.ToReais().ToHtmlGreenDark(), block), _loc["MyWalletTransferPageTitle"]);
                if ((ConfirmationType)result.Result == ConfirmationType.Accept)
                {
                    // The amount requested is the raw API value in CurrentValues, not the merged
                    // Available property; for a non-goalkeeper with 30 available and 20 pending,
                    // 30 is requested while 50 is shown.
                    var resultTransfer = await _apiServices.RescueBalanceAsync(CurrentValues.Available!.Value);
                    if (resultTransfer.Success)
                    {
                        await AppDialogService.ShowSuccessAsync(_loc["TransferRequestedSuccessMessage"], _loc["GenericSuccessShortTitle"]);
                        // Balances are reloaded before the store review prompt, which is requested
                        // on the main thread and only where the plugin is supported.
                        await LoadValues();
                        if (CrossStoreReview.IsSupported)
                        {
                            await MainThread.InvokeOnMainThreadAsync(async () =>
                            {
                                AnalyticsService.Firebase?.LogEvent("prisavia_app_solicita_review");
                                await CrossStoreReview.Current.RequestReview(false);
                            });
                        }
                    }
                    else if (resultTransfer.Message is not null)
                    {
                        await AppDialogService.ShowAlertAsync(resultTransfer.Message);
                    }
                }
                return;
            }
            await AppDialogService.ShowSnackBar(_loc["NoBalanceAvailableForTransferMessage"]);
        }
    }

    private async Task HandleNavigationAsync(INavigationParameters parameters)
    {
        // Precisa ser o primeiro a ser chamado, caso contrário ao desfazer a navegação volta a carregar esse método e não carrega do ModelView a versão anterior!
        var direction = parameters.GetNavigationMode();
        // Returning to the page clears the voucher-page flag and reloads, awaited here.
        if (direction == NavigationMode.Back)
        {
            WalletVoucherRequestPageOpen = false;
            await LoadValues();
        }

        // A true "Reimbursement" parameter closes the drawer and confirms the request with a
        // success dialog.
        var reim = parameters.GetValue<bool>("Reimbursement");
        if (reim)
        {
            IsShowingDrawer = false;
            await AppDialogService.ShowSuccessAsync(_loc["RequestReceivedInfoMessage"], _loc["RequestReceivedTitle"]);
        }

        var isRequestAdvancePayment = parameters.GetValue<bool>("RequestAdvancePayment");

        // Only a new navigation queues a reload here. Back navigation already reloaded above, and
        // other modes load nothing in this method.
        if (new[] { NavigationMode.New, }.Contains(direction))
        {
            MainThread.BeginInvokeOnMainThread(async () => { await LoadValues(); });
        }
    }
    #endregion
}
