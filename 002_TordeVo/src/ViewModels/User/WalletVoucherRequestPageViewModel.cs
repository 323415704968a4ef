using CommunityToolkit.Mvvm.Input;
using TordeVo.AppConfig;
using TordeVo.Controls;
using TordeVo.Extensions;
using TordeVo.Helpers;
using TordeVo.Interfaces;
using TordeVo.Models.GeneralApiModels;
using WalletValues = TordeVo.Models.GeneralApiModels.WalletBalancesModel;
using TordeVo.Services;
using TordeVo.Services.ApiConnection;
using TordeVo.Services.ApiConnection.Interfaces;
using TordeVo.Services.Interfaces;
using LocalizationResourceManager.Maui;
using Prism.Navigation;
using QRCoder;
using CommunityToolkit.Mvvm.ComponentModel;
using TordeVo.Common.Extensions;
// ReSharper disable Mvvm.TypeNotViewModel

namespace TordeVo.ViewModels.User;

public partial class WalletVoucherRequestPageViewModel : ViewModelBase, ICanGoBack
{
    private readonly IApiServices _apiServices;
    private readonly IReviewService _reviewService;
    private readonly ILocalizationResourceManager _loc;

    /// <summary>Gets the maximum voucher value, which is the total available balance.</summary>
    public decimal MaximumVoucherValue => TotalAvailable ?? 0m;

    /// <summary>Gets a value indicating whether editing is allowed.</summary>
    public bool CanEdit => CashbackAvailable.HasValue && WalletAvailable.HasValue;

    /// <summary>Determines if the available balance is non-positive.</summary>
    public bool NoAvailableBalance => CashbackAvailable.HasValue && WalletAvailable.HasValue && TotalAvailable <= 0;

    /// <summary>Informs if voucher generation is possible.</summary>
    public bool CanGenerateVoucher => VoucherCode.IsNullOrEmpty() && TotalAvailable > 0;

    /// <summary>Registers whether the cashback was consumed.</summary>
    public bool HasUsedCashback => CashbackUsed > 0;

    /// <summary>Registers whether the wallet was consumed.</summary>
    public bool HasUsedWallet => WalletUsed > 0;

    /// <summary>Returns whether there's a discount to be applied.</summary>
    public bool HaveDiscount => true;

    /// <summary>Available balance.</summary>
    [ObservableProperty] private decimal? _available;

    /// <summary>Gets or sets the cart identifier.</summary>
    [ObservableProperty] private string _cartId;

    /// <summary>Stores the balance related to wallet deposits.</summary>
    [ObservableProperty] private decimal? _walletAvailable;

    /// <summary>Stores cashback balance.</summary>
    [ObservableProperty] private decimal? _cashbackAvailable;

    /// <summary>The total available balance for voucher generation.</summary>
    public decimal? TotalAvailable =>
        WalletAvailable is null || 
        CashbackAvailable is null
            ? null
            : (WalletAvailable ?? 0) + (CashbackAvailable ?? 0); // Full loaded balance, independent of the slider.

    /// <summary>The generated voucher code.</summary>
    [ObservableProperty] private string _voucherCode;

    /// <summary>Cashback percentage to display on the screen.</summary>
    [ObservableProperty] private int? _cashbackPercentual;

    /// <summary>Remaining cashback balance.</summary>
    [ObservableProperty] private decimal? _cashbackRemaining;

    /// <summary>Remaining wallet balance.</summary>
    [ObservableProperty] private decimal? _walletRemaining;

    /// <summary>Consumed cashback value.</summary>
    [ObservableProperty] private decimal? _cashbackUsed;

    /// <summary>Consumed wallet value.</summary>
    [ObservableProperty] private decimal? _walletUsed;

    private decimal? _voucherValue;

    /// <summary>
    /// Desired value for voucher generation, set by the Slider.
    /// </summary>
    public decimal? VoucherValue
    {
        get => _voucherValue;
        set
        {
            // The split below dereferences CashbackAvailable and WalletAvailable with the
            // null-forgiving operator, so the setter throws if either balance has not loaded yet;
            // CanEdit is the guard that keeps the slider disabled until both are set.
            SetProperty(ref _voucherValue, value);

            // A null VoucherValue splits as zero, so both used amounts become 0 and both remaining
            // amounts equal the full balances.
            decimal maximum = VoucherValue ?? 0;
            decimal reminder = maximum, walletUsedTemp = 0;

            // Subtract total cashback available.
            var cashbackUsedTemp = Math.Min(CashbackAvailable!.Value, maximum);
            // Cashback is spent before the wallet. Example: cashback 30, wallet 50, voucher 45
            // gives cashback used 30, wallet used 15, wallet remaining 35.
            reminder -= cashbackUsedTemp;

            // Subtract total wallet available.
            if (reminder > 0)
            {
                // Only the part the cashback could not cover is taken from the wallet, so wallet
                // used never exceeds the wallet balance or the shortfall.
                walletUsedTemp = Math.Min(WalletAvailable!.Value, reminder);
                reminder -= walletUsedTemp;
            }

            // Update values
            CashbackUsed = cashbackUsedTemp;
            // Remaining amounts are derived from the used amounts just assigned, so they always
            // add back up to the loaded balances.
            CashbackRemaining = CashbackAvailable - CashbackUsed;

            WalletUsed = walletUsedTemp;
            WalletRemaining = WalletAvailable - WalletUsed;

            // TotalAvailable and the other derived flags have no backing field and need an
            // explicit change notification.
            OnPropertyChanged(nameof(TotalAvailable));
            OnPropertyChanged(nameof(HasUsedCashback));
            OnPropertyChanged(nameof(HasUsedWallet));
            OnPropertyChanged(nameof(TotalAvailable));
            OnPropertyChanged(nameof(HaveDiscount));
        }
    }

    /// <summary>Gets or sets questions used on the screen.</summary>
    [ObservableProperty]
    private DataLoader<CacheItem<IEnumerable<QuizQuestion>>> _questionsDataLoader;

    /// <summary>Minimum total required to obtain cashback.</summary>
    [ObservableProperty]
    private decimal _cashbackMinimum;

    /// <summary>Contains all the totals related to the selected products.</summary>
    [ObservableProperty]
    private WalletValues _walletValues;

    /// <summary>
    /// Command to execute the voucher generation and related actions.
    /// </summary>
    public IAsyncRelayCommand<string> ExecuteCommand { get; private set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="WalletVoucherRequestPageViewModel"/> class.
    /// </summary>
    /// <param name="navigationService">Responsible for navigating between screens in the application.</param>
    /// <param name="apiServices">API interface for balance and generation operations.</param>
    /// <param name="reviewService">Service to request reviews.</param>
    /// <param name="loc">Localized text provider.</param>
    public WalletVoucherRequestPageViewModel(INavigationService navigationService, IApiServices apiServices, IReviewService reviewService, ILocalizationResourceManager loc)
        : base(navigationService)
    {
        _apiServices = apiServices;
        _reviewService = reviewService;
        _loc = loc;
        ExecuteCommand = new AsyncRelayCommand<string>(Execute);

        // Pending deep-link data is discarded whenever this screen is created.
        PrisaviaSettings.DeepLink.Clear();
    }

    /// <summary>
    /// Loads values when the screen initializes.
    /// </summary>
    /// <param name="parameters">Parameters received by the screen.</param>
    public override void Initialize(INavigationParameters parameters)
    {
        base.Initialize(parameters);

        // LoadValues is not awaited, so Initialize returns before the balances arrive and
        // exceptions from it are not observed here.
        LoadValues();
    }

    /// <summary>
    /// Handles actions when navigating to the screen.
    /// </summary>
    /// <param name="parameters">Parameters received during navigation.</param>
    public override void OnNavigatedTo(INavigationParameters parameters)
    {
        base.OnNavigatedTo(parameters);

        // Navigation handling runs as a dispatched async callback so OnNavigatedTo stays
        // synchronous; exceptions are caught there because nothing else awaits it.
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
    }

    private async Task LoadCashbackRule()
    {
        // Request cashback rule from API
        var cashbackRule = await _apiServices.GetCashbackRuleAsync();

        // Process outcome
        if (cashbackRule.Success)
            CashbackPercentual = cashbackRule.Result;
    }

    private async Task LoadCartTotals(int cartId)
    {
        var response = await _apiServices.GetCartTotalAsync(cartId);

        if (response.Success)
        {
            // On success only notifications are raised; the response content is not stored in any
            // property.
            OnPropertyChanged(nameof(CanEdit));
            OnPropertyChanged(nameof(TotalAvailable));
            OnPropertyChanged(nameof(MaximumVoucherValue));
        }
    }

    private async Task LoadValues()
    {
        // The balances load one after another; a failed call shows an alert and navigates back,
        // but the next call still runs afterwards.
        await GetBalance();
        await GetCashbackBalance();
    }

    private async Task GetBalance()
    {
        // Request balance from API
        var outcome = await _apiServices.GetBalanceAsync();

        // Process result
        if (outcome.Success)
        {
            // Current and Future are added before the cast, so the wallet balance includes both;
            // if either is null the sum is null and Value throws.
            WalletAvailable = (decimal)(outcome.Result.Current + outcome.Result.Future).Value;
                
            // On the first load only one balance is set, so TotalAvailable is still null; the
            // notification is raised only once both are known.
            UpdateAvailableForVoucher();
            OnPropertyChanged(nameof(NoAvailableBalance));
            OnPropertyChanged(nameof(CanGenerateVoucher));
            return;
        }

        // There was an error obtaining the balance
        await AppDialogService.ShowAlertAsync(string.Format(_loc["TryAgainLaterSuffixFormat"], outcome.Message) , _loc["WalletLoadBalanceErrorTitle"]);

        await NavigationService.GoBackAsync();
    }

    private async Task GetCashbackBalance()
    {
        // Request cashback balance from API
        var outcome = await _apiServices.GetCashbackBalanceAsync();

        // Process result
        if (outcome.Success)
        {
            CashbackAvailable = (decimal)outcome.Result;
                
            UpdateAvailableForVoucher();
            OnPropertyChanged(nameof(NoAvailableBalance));
            OnPropertyChanged(nameof(CanGenerateVoucher));
            
            return;
        }

        // There was an error obtaining the balance
        await AppDialogService.ShowAlertAsync(string.Format(_loc["TryAgainLaterSuffixFormat"], outcome.Message) , _loc["WalletLoadBalanceErrorTitle"]);

        await NavigationService.GoBackAsync();
    }

    private void UpdateAvailableForVoucher()
    {
        if (WalletAvailable.HasValue && CashbackAvailable.HasValue)
            OnPropertyChanged(nameof(TotalAvailable));
        OnPropertyChanged(nameof(MaximumVoucherValue));
        OnPropertyChanged(nameof(CanEdit));
    }

    private async Task Execute(string option)
    {
        switch (option)
        {
            case "Voucher":
                await GenerateVoucher();
                break;

            // Copy value
            case "Copy":
                await Clipboard.SetTextAsync(VoucherCode);
                await AppDialogService.ShowToastSuccess(_loc["CouponCopiedToast"], 3);
                break;

            // Navigate to store
            case "Store":
                // The voucher code is placed unescaped in the checkout query string.
                LinkProcessor.Publish($"https://www.shop.example/checkout?cupom={VoucherCode}&utm_source=app&utm_medium=cupom_saldo&utm_campaign=app#payment");
                break;

            // Display information about cashback
            case "HelpCashback" when CashbackPercentual.GetValueOrDefault() > 0:
                await AppDialogService.ShowAlertAsync(string.Format(_loc["CashbackInfoThisPurchaseFormat"], $"{CashbackPercentual}%".ToHtmlGreenDark()), _loc["CashbackLabel"]);
                break;
        }
    }

    /// <summary>Performs voucher generation.</summary>
    public async Task GenerateVoucher()
    {
        // Check conditions related to the voucher
        if (VoucherValue.GetValueOrDefault(0m) <= 0)
        {
            await AppDialogService.ShowSnackBar(_loc["VoucherEnterValueSnackbar"]);
            return;
        }

        // The value is captured once for the confirmation text; the request below reads
        // VoucherValue again.
        var voucherValue = VoucherValue ?? 0;
            
        // Confirm generation
        var show = await AppDialogService.ConfirmDragAsync(string.Format(_loc["GenerateVoucherConfirmHtmlFormat"], _loc["VelvobexExclusivePurchasesText"].ToUpper().ToHtmlGreenDark(), voucherValue.ToString("C").ToHtmlGreenDark()), _loc["GenerateCouponAtVelvobexTitle"], ConfirmationType.Accept, _loc["CancelGenericButtonText"]);
        
        // Any dialog result other than the default one is treated as a cancel and stops before the
        // API call.
        if (show.Result != default)
            return;
        
        // Request API
        var request = await _apiServices.CreateVoucherAsync(new VelvobexVoucherInbound()
        {
            Amount = (double)VoucherValue!,
        });

        // Process acknowledgment
        if (request.Success)
        {
            // Set voucher
            VoucherCode = request.Result.Code;
            // Once a code is set, CanGenerateVoucher turns false, so a second voucher cannot be
            // generated from this screen.
            OnPropertyChanged(nameof(CanGenerateVoucher));
            
            await _reviewService.RequestReviewAsync();

            return;
        }

        // Failures are always tracked; the user sees the API message if one was returned,
        // otherwise a generic title.
        AnalyticsService.Instance.TrackException(new TordeVoException(string.Format(_loc["VoucherGenerateErrorFormat"], request.Message), request.Exception));
        
        if(request.Message != null)
            await AppDialogService.ShowErrorAsync(request.Message, "");
        else
            await AppDialogService.ShowErrorAsync(_loc["GenericProblemTitle"], "");
    }
    
    /// <inheritdoc />
    public Task<bool> CanGoBack() => Task.FromResult(true);
    
    private async Task HandleNavigationAsync(INavigationParameters parameters)
    {
        // Get the CartId from this screen parameters
        int cartId = parameters.GetValue<int>(nameof(CartId));
        
        // Save time if cartId missing from the parameters 
        if (cartId <= 0)
            return;
        
        // Cart totals and the cashback rule are independent requests and run concurrently.
        await Task.WhenAll
        (
            LoadCartTotals(cartId),
            LoadCashbackRule()
        );
    }
}
