/*
 * Drives a convocation (booking) page on which the user picks a date and time, a place with field
 * type, an optional level and up to four goalkeepers, then confirms. The chosen values live in
 * SelectDateTimeParameters and SelectedPlaceParameters, which are handed to the sub-pages by
 * navigation and read back in InicializarConvocationPage when the user returns. LoadPrice asks the
 * API for a per-goalkeeper price and, unless ActionComingFromExtraFee is set, calls
 * OpenPopupExtraFee, which may push ExtraFeePage bound to this view model to offer an urgency
 * surcharge. Derived properties such as PriceTotal and HasAllData are not raised automatically, so
 * each method that changes goalkeepers or selections raises them itself and refreshes
 * ConfirmConvocationCommand.
 */
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Maui.Core.Extensions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using TordeVo.Controls;
using TordeVo.Common.Extensions;
using TordeVo.Services.ApiConnection;
using TordeVo.Services.ApiConnection.Interfaces;
using TordeVo.Services.Interfaces;
using TordeVo.StaticData;
using TordeVo.Views.Convocation;
using LocalizationResourceManager.Maui;
using Microsoft.Extensions.Logging;
using Mopups.Pages;
using Mopups.Services;
using TordeVo.Interfaces;
using TordeVo.Models.Enums.ApiEnums;
using TordeVo.AppConfig;
using TordeVo.Models.GeneralApiModels;
using Microsoft.Maui.Devices;
using Plugin.LocalNotification.AndroidOption;
using TordeVo.Extensions;
using TordeVo.Services;
using Prism.Navigation;

namespace TordeVo.ViewModels.Convocation;

public partial class ConvocationPageViewModel : ViewModelBase, ICanGoBack
{
    private readonly IApiServices _apiServices;
    private readonly ILoadingService _loadingService;
    private readonly ILocalizationResourceManager _loc;
    
    /// <summary>
    /// Goalkeepers that can still be added from the recommended list. An item leaves this list when
    /// it is moved into Goalkeepers and is put back at its Position when it is removed. The
    /// constructor assigns it, which is what [NotNull] relies on.
    /// </summary>
    [ObservableProperty] [NotNull] private AppObservableCollection<GoalkeeperModel>? _recommendedGoalkeepers;
    [ObservableProperty] [NotNull] private AppObservableCollection<GoalkeeperModel>? _goalkeepers;
    [ObservableProperty] [NotNull] private DateTimeParameters _selectDateTimeParameters = new();
    [ObservableProperty] [NotNull] private PlaceParameters _selectedPlaceParameters = new();
    [ObservableProperty] [NotNull] private ConvocationDetailModel _convocationDetails = new();
    /// <summary>
    /// Wrapped previous convocations shown in the last-convocation drawer; CheckLastConvocation
    /// adds one entry per successful call.
    /// </summary>
    [ObservableProperty] [NotNull] private AppObservableCollection<SelectableLastConvocationDetailsModel>? _lastConvocations;
    /// <summary>
    /// Recommended goalkeepers as returned by the server, minus any already chosen when Initialize
    /// ran. IsRecommended looks up this list by Id, so a goalkeeper that was filtered out here is
    /// not returned to RecommendedGoalkeepers when removed.
    /// </summary>
    [ObservableProperty] private ICollection<GoalkeeperModel>? _recommendedGoalkeepersServerList;
    /// <summary>
    /// Zero means no price has been loaded yet; AddGoalkeeper and the Back branch of
    /// InicializarConvocationPage test for zero to decide whether to call LoadPrice.
    /// </summary>
    [ObservableProperty] private decimal _pricePerGoalkeeper;
    [ObservableProperty] private string? _voucherCode;
    [ObservableProperty] private ConvocationDurationModel _selectedDuration;
    [ObservableProperty] private PlaceResult _selectedPlace;
    [ObservableProperty] private FieldTypeModel? _selectedFieldType;
    [ObservableProperty] private ConvocationLevelItem _selectedLevel;
    [ObservableProperty] private bool _isLoadingPrice;
    [ObservableProperty] private bool _hasLastConvocation;
    [ObservableProperty] private bool _isShowingLastConvocationDrawer;
    [ObservableProperty] private bool _isShowingGoalkeeperGenderDrawer;
    /// <summary>
    /// Starts true so the list shows before Initialize has fetched anything; Initialize then sets
    /// it from whether any recommendation remains.
    /// </summary>
    [ObservableProperty] private bool _isRecommendedGoalkeepersListVisible = true;
    [ObservableProperty] private bool _extraFeeVisible;
    [ObservableProperty] private string _textMissingHours;
    [ObservableProperty] private double _surcharge;
    [ObservableProperty] private bool _hasExtraFee;
    [ObservableProperty] private bool _popupExtraFeeOpen;
    /// <summary>
    /// Read by LoadPrice: when true, a successful price load does not call OpenPopupExtraFee. The
    /// IsExtraFeeChecked setter sets it so that reloading the price after the user answers the
    /// popup does not open the popup again. Every other LoadPrice caller sets it to false first.
    /// </summary>
    [ObservableProperty] private bool _actionComingFromExtraFee;
    /// <summary>
    /// One-shot flag consumed by the IsShowingGoalkeeperDrawer setter. When the drawer is closed
    /// because four goalkeepers were reached, the setter clears the flag and skips the extra-fee
    /// popup.
    /// </summary>
    [ObservableProperty] private bool _actionComingFromMaxGoalkeepersNumber;
    [ObservableProperty] private DateTime _selectedDateTime;
    /// <summary>
    /// True while the specific-goalkeeper page is pushed; it stops the drawer setter from opening
    /// the extra-fee popup. The Back branch of InicializarConvocationPage clears it.
    /// </summary>
    [ObservableProperty] private bool _specificGoalkeepersPageOpen;
    [ObservableProperty] private bool _isRedmiDevice;

    /// <summary>
    /// Each count is recomputed by scanning Goalkeepers on every read and splits the list by
    /// IsRandom, so the two always sum to Goalkeepers.Count. For example, two random and one
    /// specific goalkeeper give 2 + 1 = 3.
    /// </summary>
    public bool HasRecommendedGoalkeepers   => RecommendedGoalkeepers is { } list && list.Any();
    public int RandomGoalkeepersCount       => Goalkeepers.Count(x => x.IsRandom);
    public int SpecificGoalkeepersCount     => Goalkeepers.Count(x => !x.IsRandom);
    public int GoalkeepersCount             => RandomGoalkeepersCount + SpecificGoalkeepersCount;

    /// <summary>
    /// Computed on every read by CalculateTotalCost; bindings only refresh when code raises
    /// PriceTotal explicitly.
    /// </summary>
    public decimal PriceTotal => CalculateTotalCost();
    
    public static int MaxGoalkeepersNumber => 4;
    /// <summary>
    /// Uses equality with four, so the add guards elsewhere compare GoalkeepersCount the same way
    /// before adding.
    /// </summary>
    public bool HasMaximumGoalkeepers       => GoalkeepersCount == MaxGoalkeepersNumber;
    public bool CanAddGoalkeepers           => !HasMaximumGoalkeepers; 
    public bool HasGoalkeepers              => GoalkeepersCount > 0;
    public bool ConvocationLevelOn          => AppConfigurations.ConvocationLevelOn;

    /// <summary>
    /// Each of these three setters also raises HasAllData and re-evaluates
    /// ConfirmConvocationCommand, so the confirm button follows every change. HasLevel does this
    /// too, although level is not part of HasAllData.
    /// </summary>
    private bool _hasDateTime;        public bool HasDateTime       { get => _hasDateTime;       set { SetProperty(ref _hasDateTime, value);       OnPropertyChanged(nameof(HasAllData)); ConfirmConvocationCommand.NotifyCanExecuteChanged(); }}
    private bool _hasLevel;           public bool HasLevel          { get => _hasLevel;          set { SetProperty(ref _hasLevel, value);          OnPropertyChanged(nameof(HasAllData)); ConfirmConvocationCommand.NotifyCanExecuteChanged(); }}
    private bool _hasPlace;           public bool HasPlace          { get => _hasPlace;          set { SetProperty(ref _hasPlace, value);          OnPropertyChanged(nameof(HasAllData)); ConfirmConvocationCommand.NotifyCanExecuteChanged(); }}

    /// <summary>
    /// Formats as the culture's abbreviated weekday, "dd/MM/yyyy", the literal word written as "à"
    /// plus an escaped "s", then 24-hour "HH:mm", and upper-cases the first letter. Because it is
    /// computed, callers raise SelectedDateTimeText after changing SelectedDateTime.
    /// </summary>
    public string SelectedDateTimeText => SelectedDateTime.ToString("ddd, dd/MM/yyyy à\\s HH:mm").ToUpperFirstLetter();
    /// <summary>
    /// Pending means at least one of date, place or goalkeepers is set, which makes CanGoBack ask
    /// for confirmation. HasAllData needs all three; level is not required for confirming.
    /// </summary>
    public bool HasPendingConvocation  => HasDateTime || HasPlace   || HasGoalkeepers;
    public bool HasAllData             => HasDateTime && HasPlace   && HasGoalkeepers;

    #region Drawers
    private bool _isShowingGoalkeeperDrawer; 
    /// <summary>
    /// Closing this drawer can open the extra-fee popup, because the fee depends on the goalkeepers
    /// just chosen.
    /// </summary>
    public bool IsShowingGoalkeeperDrawer
    {
        get => _isShowingGoalkeeperDrawer;
        set
        {
            // The value is stored first and the rest runs on every assignment, even when the value
            // did not change, because SetProperty's return value is not checked.
            SetProperty(ref _isShowingGoalkeeperDrawer, value);
            // The flag is one-shot: it is cleared and the popup check is skipped. For example,
            // adding a fourth goalkeeper sets the flag, closes the drawer, and no popup appears.
            if (ActionComingFromMaxGoalkeepersNumber)
            {
                ActionComingFromMaxGoalkeepersNumber = false;
                return;
            }
            // The popup task is not awaited. The continuation runs on the UI synchronization
            // context and reads task.Exception, which marks a faulted task's exception as
            // observed.
            if (IsShowingGoalkeeperDrawer is false && SpecificGoalkeepersPageOpen is false)
                OpenPopupExtraFee().ContinueWith(task => _ = task.Exception
                    , TaskScheduler.FromCurrentSynchronizationContext()); 
        }
    }
    #endregion
    
    #region Pick Up Goalkeeper
    private bool _isExtraFeeChecked; 
    /// <summary>
    /// Changing this checkbox reloads the price so that PriceTotal includes or drops the surcharge.
    /// </summary>
    public bool IsExtraFeeChecked
    {
        get => _isExtraFeeChecked;
        set
        {
            SetProperty(ref _isExtraFeeChecked, value);
            // With no extra fee on offer, only the value is stored. This is the case for the
            // constructor's assignment, since HasExtraFee starts false.
            if (HasExtraFee is false) return;
            // Marks the reload as coming from the popup, so LoadPrice does not reopen it.
            // LoadPrice is started without being awaited, and the setter returns before the price
            // arrives.
            ActionComingFromExtraFee = true;
            LoadPrice().ConfigureAwait(false);
        }
    }
    #endregion
    
    #region Commands
    public IAsyncRelayCommand GoToFieldTypeCommand             { get; private set; }
    public IAsyncRelayCommand GoToSpecificGoalkeeperPageCommand  { get; private set; }
    public IAsyncRelayCommand ConfirmConvocationCommand        { get; private set; }
    public IRelayCommand AddRandomGoalkeeperCommand            { get; private set; }
    public IAsyncRelayCommand AddSpecificGoalkeeperCommand     { get; private set; }
    public IRelayCommand<GoalkeeperModel> AddRecommendedGoalkeeperCommand { get; private set; }
    public IRelayCommand ShowGoalkeeperGenderDrawerCommand     { get; private set; }
    public IRelayCommand<object> RemoveGoalkeeperCommand       { get; private set; }
    public IAsyncRelayCommand GoToDateTimeCommand              { get; private set; }
    public IAsyncRelayCommand GoToLevelCommand                 { get; private set; }
    public IAsyncRelayCommand GoToPlaceCommand                 { get; private set; }
    public IAsyncRelayCommand<SelectableLastConvocationDetailsModel> SelectLastConvocationCommand { get; private set; }
    public IRelayCommand<string> SelectGoalkeeperGenderCommand { get; private set; }
    public IRelayCommand<object> HandleExtraFeeCommand         { get; private set; }
    public IAsyncRelayCommand ToggleExtraFeeCommand            { get; private set; }
    #endregion

    /// <summary>
    /// Collections are created before anything reads the count properties, and commands are built
    /// last. Commands given a CanExecute predicate are disabled while the base class's CanExecute
    /// is false, for example while LoadPrice runs. GoToPlace, GoToLevel and the gender and
    /// last-convocation commands have no such guard.
    /// </summary>
    public ConvocationPageViewModel(INavigationService navigationService, IApiServices apiServices, ILoadingService loadingService, ILocalizationResourceManager loc) : base(navigationService)
    {
        _apiServices = apiServices;
        _loadingService = loadingService;
        _loc = loc;
        Goalkeepers = [];
        RecommendedGoalkeepers     = [];
        LastConvocations = [];
        DeviceInfoModel();
        IsExtraFeeChecked = false;

        #region Commands
        GoToDateTimeCommand              = new AsyncRelayCommand(GoToDateTime, () => CanExecute);
        GoToPlaceCommand                 = new AsyncRelayCommand(GoToPlace);
        GoToLevelCommand                 = new AsyncRelayCommand(GoToLevel);
        GoToSpecificGoalkeeperPageCommand = new AsyncRelayCommand(GoToSpecificGoalkeeperPage, () => CanExecute);
        AddSpecificGoalkeeperCommand     = new AsyncRelayCommand(AddSpecificGoalkeeper, () => CanExecute);
        AddRecommendedGoalkeeperCommand  = new RelayCommand<GoalkeeperModel?>(AddRecommendedGoalkeeper);
        AddRandomGoalkeeperCommand       = new RelayCommand(AddRandomGoalkeeper);
        // Enabled only through CanConfirm, which is why every change to the date, place or
        // goalkeeper state calls ConfirmConvocationCommand.NotifyCanExecuteChanged.
        ConfirmConvocationCommand        = new AsyncRelayCommand(ConfirmConvocation, CanConfirm);
        ShowGoalkeeperGenderDrawerCommand = new RelayCommand(ShowGoalkeeperGenderDrawer);
        RemoveGoalkeeperCommand          = new RelayCommand<object>(RemoveGoalkeeper, _ => CanExecute);
        SelectLastConvocationCommand     = new AsyncRelayCommand<SelectableLastConvocationDetailsModel>(SelectLastConvocation);
        SelectGoalkeeperGenderCommand    = new RelayCommand<string>(SelectGoalkeeperGender);
        GoToFieldTypeCommand             = new AsyncRelayCommand(GoToFieldType, () => CanExecute);
        HandleExtraFeeCommand            = new RelayCommand<object>(OnHandleExtraFee);
        ToggleExtraFeeCommand            = new AsyncRelayCommand(OnToggleExtraFee);
        #endregion
    }
    
    /// <summary>
    /// Async void, so the navigation framework does not wait for it. Configuration is loaded first
    /// because ConvocationLevelOn reads it, then the last convocation, then recommended
    /// goalkeepers. The early returns below also skip base.Initialize.
    /// </summary>
    public override async void Initialize(INavigationParameters parameters)
    {
        OnPropertyChanged(nameof(HasAllData));
        ConfirmConvocationCommand.NotifyCanExecuteChanged();
        await AppConfigurations.LoadConfigurations(_apiServices);
        OnPropertyChanged(nameof(ConvocationLevelOn));
        await CheckLastConvocation();
        
        #region Recommended Goalkeepers
        var getMineGoalkeepersAsync = await _apiServices.GetMineGoalkeepersAsync();
        // A failed request or an empty list stops here and leaves RecommendedGoalkeepers empty.
        if (getMineGoalkeepersAsync is { Success: false}) return;
        if (getMineGoalkeepersAsync.Result is not { Count: not 0 }) return;
        if (getMineGoalkeepersAsync.Success)
        {
            // Numbers goalkeepers 0, 1, 2, … in server order. RemoveGoalkeeper uses Position to
            // put a goalkeeper back where it was in the recommended list.
            var index = 0;
            foreach (var goalkeeper in getMineGoalkeepersAsync.Result)
            {
                goalkeeper.Position = index;
                index++;
            }
        }
        RecommendedGoalkeepersServerList = getMineGoalkeepersAsync.Result;
        // Drops goalkeepers already chosen, for example one added from a nickname link. If the
        // server returns A, B and C and B is already chosen, the list becomes A and C with
        // Positions 0 and 2 kept.
        if (HasGoalkeepers && RecommendedGoalkeepersServerList.Any())
        {
            var ids = Goalkeepers.Select(x => x.Id).ToList();
            RecommendedGoalkeepersServerList = RecommendedGoalkeepersServerList.Where(x => ids.Contains(x.Id) is false).ToList();
        }
        RecommendedGoalkeepers.AddRange(RecommendedGoalkeepersServerList, NotifyCollectionChangedAction.Add);
        IsRecommendedGoalkeepersListVisible = RecommendedGoalkeepers.Any();
        // Raised explicitly after the assignment, in addition to the notification from the
        // generated setter.
        OnPropertyChanged(nameof(IsRecommendedGoalkeepersListVisible));
        
        OnPropertyChanged(nameof(HasRecommendedGoalkeepers));
        #endregion
        
        base.Initialize(parameters);
    }

    /// <summary>
    /// The page setup is dispatched to the current thread's dispatcher so that it runs after
    /// OnNavigatedTo returns. Exceptions are tracked instead of escaping the async lambda. If no
    /// dispatcher exists for the thread, nothing is scheduled.
    /// </summary>
    public override void OnNavigatedTo(INavigationParameters parameters)
    {
        base.OnNavigatedTo(parameters);
        Microsoft.Maui.Dispatching.Dispatcher.GetForCurrentThread()?.Dispatch(async () =>
        {
            try
            {
                await InicializarConvocationPage(parameters);
            }
            catch (Exception e)
            {
                AnalyticsService.Instance.TrackException(e);
            }
        });
    }
    
    private async Task GoToFieldType()
    {
        // Field type depends on the chosen place, so nothing happens before a place is set.
        if (HasPlace)
        {
            // The block object lives until the method ends and is disposed after navigation has
            // completed.
            using var _ = Execute.Block(this);
            await NavigationService.NavigateExAsync(nameof(ConvocationFieldTypePage), PlaceParameters.CreateNavigationParameters(SelectedPlaceParameters));
        }
    }
    
    private async Task GoToSpecificGoalkeeperPage()
    {
        using var _ = Execute.Block(this);
        // Set before navigating so that the goalkeeper drawer closing on the way does not open the
        // extra-fee popup. The Back branch resets it.
        SpecificGoalkeepersPageOpen = true;
        // Passes the live Goalkeepers collection and current selections. On return, the page sends
        // back a "Goalkeepers" parameter that InicializarConvocationPage reconciles.
        var navigationModel = new ConvocationDetailModel
        {
            DateDetails   = SelectDateTimeParameters,
            PlaceDetails  = SelectedPlaceParameters,
            Goalkeepers   = Goalkeepers,
            PriceTotal    = PriceTotal,
        };
        await NavigationService.NavigateExAsync(nameof(ConvocationSpecificGoalkeeperPage),
            ("ConvocationDetails", (object)navigationModel));
    }

    private void ShowLastConvocation() { IsShowingLastConvocationDrawer = true; }
    
    /// <summary>
    /// Multiplies price by goalkeeper count and adds the surcharge only when it is both checked and
    /// visible. For example, 50 × 3 + 60 gives 210. The surcharge is already multiplied by the
    /// count in OpenPopupExtraFee.
    /// </summary>
    private decimal CalculateTotalCost()
    {
        var totalCost = PricePerGoalkeeper * GoalkeepersCount;
        if (IsExtraFeeChecked && ExtraFeeVisible) totalCost += (decimal)Surcharge;
        return totalCost;
    } 
    
    /// <summary>
    /// Any exception from the API call is tracked and swallowed, so Initialize continues with the
    /// recommended goalkeepers.
    /// </summary>
    private async Task CheckLastConvocation()
    {
        try
        {
            var result = await _apiServices.GetLastConvocationsDetailsAsync();
            if (result is not null && result.Success && result.Result is not null)
            {
                 // Opens the last-convocation drawer and adds a single entry whose Id is set to 1
                 // before wrapping.
                 ShowLastConvocation();
                 result.Result.Id = 1;
                 LastConvocations.AddRange(new [] {new SelectableLastConvocationDetailsModel(result.Result)}, NotifyCollectionChangedAction.Add);
            }
        }
        catch (Exception e)
        {
            AnalyticsService.Instance.TrackException(e);
        }
    }
    
    /// <summary>
    /// Stops at four goalkeepers and ignores a goalkeeper already in the list, compared with ==. A
    /// null argument adds nothing but still raises HasRecommendedGoalkeepers.
    /// </summary>
    private void AddRecommendedGoalkeeper(GoalkeeperModel? obj)
    {
        if(GoalkeepersCount == MaxGoalkeepersNumber)
            return;
        if (Goalkeepers.Any(x => x == obj))
            return;
        if (obj is not null)
        {
            // AddGoalkeeper is async void and returns at its first await, so the removal from the
            // recommended list runs before AddGoalkeeper's delay or price load completes.
            AddGoalkeeper(obj);
            RecommendedGoalkeepersRemove(obj);
        }
        OnPropertyChanged(nameof(HasRecommendedGoalkeepers));
    }
    
    private void AddRandomGoalkeeper()
    {
        if(GoalkeepersCount == MaxGoalkeepersNumber)
            return;
        // Any gender other than Male uses the female text. The name is the localized format with
        // that word inserted, and the image is a fixed localized resource.
        var gender = SelectedPlaceParameters.Gender == ConvocationModelGender.Male ? _loc["GenderMaleText"] : _loc["GenderDrawerFemaleText"];
        AddGoalkeeper(new GoalkeeperModel {Name = string.Format(_loc["RandomGoalkeeperNameFormat"], gender), ImageUrl = _loc["PrisaviaLogoSource"]});
    }
    
    /// <summary>
    /// Async void, so callers continue at the first await. Count properties are raised right after
    /// Add, and price and confirm state are raised after the optional delay and price load.
    /// </summary>
    private async void AddGoalkeeper(GoalkeeperModel goalkeeper)
    {
        if(GoalkeepersCount == MaxGoalkeepersNumber)
            return;
        Goalkeepers.Add(goalkeeper);
        OnPropertyChanged(nameof(CanAddGoalkeepers));
        OnPropertyChanged(nameof(HasGoalkeepers));
        OnPropertyChanged(nameof(RandomGoalkeepersCount));
        OnPropertyChanged(nameof(SpecificGoalkeepersCount));
        OnPropertyChanged(nameof(GoalkeepersCount));
        // Reaching four waits 500 ms before closing the drawer. The one-shot flag makes the drawer
        // setter skip the extra-fee popup for that close.
        if (GoalkeepersCount == MaxGoalkeepersNumber)
        {
            await Task.Delay(500);
            ActionComingFromMaxGoalkeepersNumber = true;
            IsShowingGoalkeeperDrawer = false;
        }
        // A price is fetched only if none is loaded and date, place and goalkeepers are all set.
        // For example, with date and place chosen, adding the first goalkeeper triggers LoadPrice,
        // and the fee popup check follows.
        if (PricePerGoalkeeper == decimal.Zero && HasAllData)
        {
            if(SelectedPlace is null || SelectedFieldType is null || SelectedDuration is null){
                await AppDialogService.ShowToastError(_loc["FillDataBeforePriceMessage"]);
            }
            else
            {
                ActionComingFromExtraFee = false;
                await LoadPrice();
            }
        }
        OnPropertyChanged(nameof(PriceTotal));
        OnPropertyChanged(nameof(HasAllData));
        ConfirmConvocationCommand.NotifyCanExecuteChanged();
    }
    
    /// <summary>
    /// Matches by Id against the server list; if that list is null the result is false.
    /// </summary>
    public bool IsRecommended(GoalkeeperModel gk)
    {
        return RecommendedGoalkeepersServerList?.Any(x => x.Id == gk.Id) == true;
    }
    
    /// <summary>
    /// Removes a goalkeeper and, if it came from the server recommendations, puts it back at its
    /// original Position or appends it when Position is beyond the list end. For example, with
    /// server order A0, B1, C2 and A and C chosen, the recommended list is [B]. Removing C appends
    /// it (2 &gt; 0), giving [B, C]. Removing A then inserts it at 0, giving [A, B, C].
    /// </summary>
    public void RemoveGoalkeeper(object obj)
    {
        using (Execute.Block(this))
        {
            if (obj is GoalkeeperModel gk && Goalkeepers?.IndexOf(gk) >= 0)
            {
                Goalkeepers?.Remove(gk);
                if (IsRecommended(gk))
                {
                    if (gk.Position > RecommendedGoalkeepers.Count - 1)
                        RecommendedGoalkeepers.Add(gk);
                    else
                        RecommendedGoalkeepers.Insert(gk.Position, gk);
                }
                // With no goalkeepers left, the gender drawer is shown again so that gender can be
                // chosen before the next goalkeeper.
                if (Goalkeepers is {Count: 0})
                    ShowGoalkeeperGenderDrawer();
                OnPropertyChanged(nameof(CanAddGoalkeepers));
                OnPropertyChanged(nameof(HasRecommendedGoalkeepers));
                OnPropertyChanged(nameof(HasGoalkeepers));
                OnPropertyChanged(nameof(RandomGoalkeepersCount));
                OnPropertyChanged(nameof(SpecificGoalkeepersCount));
                OnPropertyChanged(nameof(GoalkeepersCount));
                OnPropertyChanged(nameof(PriceTotal));
                OnPropertyChanged(nameof(HasAllData));
            }
        }
        // Runs after the using scope ends, and also when the argument was not a goalkeeper in the
        // list.
        ConfirmConvocationCommand.NotifyCanExecuteChanged();
    }

    /// <summary>
    /// Shows exactly one of the two drawers. Setting IsShowingGoalkeeperDrawer to false runs that
    /// setter's extra-fee popup logic.
    /// </summary>
    private void ShowGoalkeeperGenderDrawer()
    {
        if (Goalkeepers is {Count: 0})
        {
            IsShowingGoalkeeperGenderDrawer = true;
            IsShowingGoalkeeperDrawer = false;
        }
        else
        {
            IsShowingGoalkeeperGenderDrawer = false;
            IsShowingGoalkeeperDrawer = true;
        }
    }

    private void SelectGoalkeeperGender(string gender)
    {
        // The gender comes from the view as a literal string; anything other than the exact match
        // is taken as female.
        SelectedPlaceParameters.Gender = gender == "Masculino" ? ConvocationModelGender.Male : ConvocationModelGender.Female;
        IsShowingGoalkeeperGenderDrawer = false;
        IsShowingGoalkeeperDrawer       = true;
    }

    private async Task AddSpecificGoalkeeper()
    {
        using var _ = Execute.Block(this);
        await NavigationService.NavigateExAsync("");
    }

    public bool CanConfirm() => HasAllData && CanExecute;

    /// <summary>
    /// A second confirm is ignored while the extra-fee popup is being handled. If a sub-page
    /// flagged the price as stale, it is reloaded under a loading overlay. LoadPrice clears both
    /// flags only on success, so a flag that is still set afterwards means the reload failed, and
    /// an error toast is shown instead of navigating.
    /// </summary>
    private async Task ConfirmConvocation()
    {
        if(PopupExtraFeeOpen is true) return;
        using var _ = Execute.Block(this);
        if (SelectDateTimeParameters.ShouldRecalculatePrice || SelectedPlaceParameters.ShouldRecalculatePrice)
        {
            ActionComingFromExtraFee = false;
            using (await _loadingService.ShowAsync(_loc["LoadingPriceMessage"]))
            {
                await LoadPrice();
            }
            if (SelectDateTimeParameters.ShouldRecalculatePrice || SelectedPlaceParameters.ShouldRecalculatePrice)
            {
                await AppDialogService.ShowToastError(_loc["LoadPriceErrorMessage"]);
            }
            else
            {
                await GoToConvocationDetails();
            }
        }
        else
        {
            await GoToConvocationDetails();
        }
    }

    /// <summary>
    /// Copies the current selections, total, voucher and urgency fee into the shared
    /// ConvocationDetails and returns the navigation task for the caller to await. The urgency fee
    /// is the surcharge when the checkbox is ticked and 0 otherwise.
    /// </summary>
    private Task<INavigationResult> GoToConvocationDetails()
    {
        AnalyticsService.Instance.TrackEvent("Conversão", "Convocação", "ConvocationConfirm");
        var urgencyFee = IsExtraFeeChecked ? Surcharge : 0d;
        ConvocationDetails.DateDetails  = SelectDateTimeParameters;
        ConvocationDetails.PlaceDetails = SelectedPlaceParameters;
        ConvocationDetails.Goalkeepers  = Goalkeepers;
        ConvocationDetails.PriceTotal   = PriceTotal;
        ConvocationDetails.VoucherCode  = VoucherCode;
        ConvocationDetails.UrgencyFee   = urgencyFee;
        return NavigationService.NavigateExAsync("ConvocationDetailsPage", ("ConvocationDetails", (object)ConvocationDetails));
    }
    
    /// <summary>
    /// CanExecute is turned off for the duration, disabling the guarded commands, and is restored
    /// at the end. Without place, field type and duration, only a toast is shown. A null field type
    /// Id is sent as its default value.
    /// </summary>
    public async Task LoadPrice() 
    {
        CanExecute     = false;
        IsLoadingPrice = true;
        if (SelectedPlace is null || SelectedFieldType is null || SelectedDuration is null)
        {
            await AppDialogService.ShowToastError(_loc["FillDataBeforePriceMessage"]);
        }
        else
        {
            var result = await _apiServices.GetPriceAsync(SelectedPlace.Id, SelectedFieldType.Id.GetValueOrDefault(), SelectedDateTime, SelectedDuration.DurationInMinutes);
            if(result.Success)
            {
                // On success the price is stored and both stale flags are cleared, which lets
                // ConfirmConvocation proceed without another reload.
                PricePerGoalkeeper = (decimal)result.Result;
                SelectDateTimeParameters.ShouldRecalculatePrice = false;
                SelectedPlaceParameters.ShouldRecalculatePrice = false;
                OnPropertyChanged(nameof(PriceTotal));
                // After a normal reload the urgency fee is checked, which may show the extra-fee
                // popup. After a reload triggered by the extra-fee checkbox this step is skipped.
                if (!ActionComingFromExtraFee)
                {
                    await OpenPopupExtraFee();
                }
            }
            else if(result.Message is not null)
            {
                await AppDialogService.ShowAlertAsync(result.Message);
            }
        }
        CanExecute = true;
        IsLoadingPrice = false;
    }

    /// <summary>
    /// A loading overlay covers the navigation because the date page loads schedules. Any failure
    /// shows a toast and is tracked rather than thrown.
    /// </summary>
    private async Task GoToDateTime()
    {
        try
        {
            using (await _loadingService.ShowAsync(_loc["ShowLoadingMessageSchedules"]))
            {
                using var _ = Execute.Block(this);
                await NavigationService.NavigateExAsync(nameof(ConvocationDateTimePage), DateTimeParameters.CreateNavigationParameters(SelectDateTimeParameters));
            }
        }
        catch (Exception e)
        {
            await AppDialogService.ShowToastError(_loc["ScreenOpenErrorMessage"]);
            AnalyticsService.Instance.TrackException(e);
        }
    }
    
    private async Task GoToPlace() { await NavigationService.NavigateExAsync(nameof(ConvocationPlacePage), PlaceParameters.CreateNavigationParameters(SelectedPlaceParameters)); }
    
    private async Task GoToLevel() { await NavigationService.NavigateExAsync(nameof(ConvocationLevelPage), PlaceParameters.CreateNavigationParameters(SelectedPlaceParameters)); }
    
    public void RecommendedGoalkeepersRemove(GoalkeeperModel gk) { RecommendedGoalkeepers.Remove(gk); }
    
    /// <summary>
    /// Leaving is allowed immediately when nothing is pending; otherwise the user must answer Yes
    /// to abandon the convocation.
    /// </summary>
    public async Task<bool> CanGoBack()
    {
        if(HasPendingConvocation is false)
            return true;
        var result = await AppDialogService.ConfirmAsync(_loc["PendingConvocationAbandonMessage"]);
        return result.Result is PopupResult.Yes;
    }

    /// <summary>
    /// Rebuilds the whole selection from a previous convocation. A null argument only refreshes the
    /// confirm command.
    /// </summary>
    private async Task SelectLastConvocation(SelectableLastConvocationDetailsModel selectabbleLastConvocation)
    {
        if(selectabbleLastConvocation is null)
        {
            ConfirmConvocationCommand.NotifyCanExecuteChanged();
            return;
        }
        selectabbleLastConvocation.IsSelected = true;
        var lastConvocation = selectabbleLastConvocation.Item;
        AnalyticsService.Firebase?.LogCommand();
        IsShowingLastConvocationDrawer = false;
        using (Execute.Block(this))
        {
            try
            {
                var date = lastConvocation.Start.GetValueOrDefault();
                // True when the old start is less than 15 minutes from now, including any time in
                // the past. For example, a start last week gives a negative difference, so the
                // date is discarded and the date page is opened. A start two days ahead (2880
                // minutes) keeps the date.
                var checkIfBiggerThanFifteenMin = (date - DateTime.Now).TotalMinutes < 15;
                // Duration is the old end minus start in whole minutes; for example, 20:00 to
                // 21:30 gives 90.
                SelectedDuration = new ConvocationDurationModel
                {
                    DurationInMinutes = (int)(lastConvocation.End.GetValueOrDefault() - lastConvocation.Start.GetValueOrDefault()).TotalMinutes,
                };
                if (lastConvocation.Local is not null)
                {
                    SelectedPlace = new(lastConvocation.Local);
                }

                if (lastConvocation.FieldType is not null)
                {
                    SelectedFieldType = lastConvocation.FieldType;
                }
                if (lastConvocation.Level is not null)
                {
                    SelectedLevel = ConvocationLevelList.GetLevel(lastConvocation.Level);
                    HasLevel = true;
                }
                if(!checkIfBiggerThanFifteenMin)
                    SelectedDateTime = date;
                // When the old date is discarded, the date fields are null, but the old time of
                // day and the duration are still passed so the date page starts with them.
                SelectDateTimeParameters = new DateTimeParameters
                {
                    SelectedDateTime = checkIfBiggerThanFifteenMin ? null : SelectedDateTime,
                    SelectedDate = checkIfBiggerThanFifteenMin ? null : SelectedDateTime.Date,
                    SelectedTime = date.ToString("HH:mm"),
                    SelectedDuration = SelectedDuration
                };
                // New parameter objects replace the old ones, so no stale ShouldRecalculatePrice
                // flag is carried over. Gender is cast with the null-forgiving operator.
                SelectedPlaceParameters = new PlaceParameters
                {
                    FieldType = SelectedFieldType,
                    Gender = (ConvocationModelGender)lastConvocation.Gender!,
                    Place = SelectedPlace,
                    Level = SelectedLevel?.Level
                };
                HasPlace = true;
                if (checkIfBiggerThanFifteenMin)
                    await GoToDateTime();
                else
                {
                    HasDateTime = checkIfBiggerThanFifteenMin == false;
                    OnPropertyChanged(nameof(SelectedDateTimeText));
                }
                // Fetches the price once date, place and goalkeepers are all known, which also
                // runs the fee popup check.
                if (HasAllData)
                {
                    ActionComingFromExtraFee = false;
                    await LoadPrice();
                }
            }
            catch (Exception ex)
            {
                // Any failure while applying the old convocation is handed to the Handle
                // extension; the confirm command is still refreshed afterwards.
                ex.Handle();
            }
        }
        ConfirmConvocationCommand.NotifyCanExecuteChanged();
    }
    
    private void DeviceInfoModel()
    {
        // Compares the device manufacturer with a fixed vendor name, ignoring case.
        IsRedmiDevice = Microsoft.Maui.Devices.DeviceInfo.Current.Manufacturer.Contains("Xiaomi", StringComparison.OrdinalIgnoreCase);
    }
    
    private void OnHandleExtraFee(object parameter)
    {
        // The popup is closed first: the price reload below shows the loading popup on top of it.
        ClosePopupExtraFee();
        // Makes the surcharge count in CalculateTotalCost. The parameter is compared with the
        // literal "Sim", and any other value unchecks. When HasExtraFee is true, the
        // IsExtraFeeChecked setter then reloads the price without reopening the popup.
        ExtraFeeVisible   = true;
        IsExtraFeeChecked = (string)parameter == "Sim";
    }
    
    /// <summary>
    /// When unticked, the popup is shown again so the user can opt in; when ticked, it is simply
    /// unticked, which reloads the price.
    /// </summary>
    private async Task OnToggleExtraFee()
    {
        if (IsExtraFeeChecked is false)
            await ConfirmedPopupExtraFee();
        else
            IsExtraFeeChecked = false;
    }
    
    private class TimeCheckResult
    {
        public bool IsLessThanTwoHours { get; init;}
        public string TextMissingHours { get; init;}
    }
    
    /// <summary>
    /// Measures from now to SelectedDateTime. IsLessThanTwoHours is true when that gap is above 0
    /// and at most 4 hours; for example, 2.5 hours gives true.
    /// </summary>
    private TimeCheckResult CheckTimeBeforeEvent()
    {
        var currentDateTime = DateTime.Now;
        var timeDifference  = SelectedDateTime - currentDateTime;
        return new TimeCheckResult
        {
            IsLessThanTwoHours   = timeDifference.TotalHours  <= 4 && timeDifference.TotalHours > 0,
            TextMissingHours     = ChooseText(timeDifference)
        };
    }

    /// <summary>
    /// Picks the text by whole-hour band: under 1, under 2, under 3, under 4, otherwise an empty
    /// string. A negative gap falls into the first band. For example, 3.2 hours selects the
    /// under-four text.
    /// </summary>
    private string ChooseText(TimeSpan timeDifference)
    {
        return timeDifference.TotalHours switch
        {
            < 1 => _loc["LessThanOneHourText"],
            < 2 => _loc["LessThanTwoHoursText"],
            < 3 => _loc["LessThanThreeHoursText"],
            < 4 => _loc["LessThanFourHoursText"],
            _ => ""
        };
    }
    
    /// <summary>
    /// Returns at once if a check is already running or ExtraFeePage is already on the popup stack.
    /// The finally block clears PopupExtraFeeOpen on every exit, including the early return.
    /// </summary>
    private async Task OpenPopupExtraFee()
    {
        if(PopupExtraFeeOpen || IsPopupOpen<ExtraFeePage>()) return;
        try
        {
            PopupExtraFeeOpen = true;
            // Without a place and field type Id the urgency fee cannot be requested, so nothing
            // else happens.
            if(SelectedPlace is null || SelectedFieldType?.Id is null) return;
            var result = await _apiServices.GetUrgencyFeeAsync(SelectedPlace.Id, SelectedFieldType!.Id!.Value, SelectedDateTime);
            if(result.Success)
            {
                // An extra fee applies only inside the time window from CheckTimeBeforeEvent and
                // when the API fee is positive.
                HasExtraFee = CheckTimeBeforeEvent().IsLessThanTwoHours && result.Result > 0;
                // The popup is shown only with the goalkeeper drawer closed and at least one
                // goalkeeper. The surcharge is the fee times the goalkeeper count; for example, 20
                // × 3 gives 60.
                if (IsShowingGoalkeeperDrawer is false && HasExtraFee && Goalkeepers.Count >= 1)
                {
                    var surcharge = result.Result * GoalkeepersCount;
                    Surcharge = surcharge;
                    TextMissingHours = CheckTimeBeforeEvent().TextMissingHours;
                    await ConfirmedPopupExtraFee();
                }
                else
                {
                    // Otherwise the surcharge is hidden and unticked. If HasExtraFee is true here,
                    // which happens while the drawer is open, unticking reloads the price through
                    // the setter.
                    ExtraFeeVisible = false;
                    IsExtraFeeChecked = false;
                }
            }
            else if(result.Message is not null)
            {
                await AppDialogService.ShowAlertAsync(result.Message);
            }
        }
        catch (Exception e)
        {
            AnalyticsService.Instance.TrackException(e);
        }
        finally
        {
            // This runs once the push has been awaited, so while ExtraFeePage stays open it is the
            // popup-stack check above that stops a second one.
            PopupExtraFeeOpen = false;
        }
    }

    private async Task ConfirmedPopupExtraFee()
    {
        // The page is bound to this view model, so it reads and changes this instance's properties
        // and commands.
        var content = new ExtraFeePage
        {
            BindingContext = this
        };
        await MopupService.Instance.PushAsync(content);
    }
    
    /// <summary>
    /// Pops the top popup and clears the flag that ConfirmConvocation and OpenPopupExtraFee check.
    /// </summary>
    private async Task ClosePopupExtraFee()
    {
        await MopupService.Instance.PopAsync();
        PopupExtraFeeOpen = false;
    }
    
    private bool IsPopupOpen<TPopup>() where TPopup : PopupPage => MopupService.Instance.PopupStack.OfType<TPopup>().Any();

    /// <summary>
    /// Back mode reads what the sub-pages wrote into the shared parameter objects and the returned
    /// goalkeeper list. New mode handles values passed when the page is opened: nickname, voucher
    /// and wallet.
    /// </summary>
    private async Task InicializarConvocationPage(INavigationParameters parameters)
    {
        OnPropertyChanged(nameof(HasAllData));
        ConfirmConvocationCommand.NotifyCanExecuteChanged();
        switch (parameters.GetNavigationMode())
        {
            case NavigationMode.Back:
            {
                SpecificGoalkeepersPageOpen = false;
                if (parameters.ContainsKey("Observations"))
                {
                    var observations = parameters.GetValue<string>("Observations");
                }

                #region Recebe parâmetros DateTimePage and Place

                // A date counts as set only with both a date and a non-blank time.
                HasDateTime = SelectDateTimeParameters.SelectedDate != null && !string.IsNullOrWhiteSpace(
                    SelectDateTimeParameters.SelectedTime);
                // A place counts as set only when the place and field type are both chosen.
                HasPlace = SelectedPlaceParameters is
                {
                    Place    : not null,
                    FieldType: not null,
                };

                if (SelectedPlaceParameters.Place != null)
                    SelectedPlace = SelectedPlaceParameters.Place;
                if (SelectedPlaceParameters.FieldType != null)
                    SelectedFieldType = SelectedPlaceParameters.FieldType;
                // A missing level leaves SelectedLevel null and HasLevel false.
                SelectedLevel = ConvocationLevelList.GetLevel(SelectedPlaceParameters.Level);
                HasLevel = SelectedLevel is not null;
                if (HasDateTime)
                {
                    if (SelectDateTimeParameters.SelectedDateTime is not null)
                    {
                        SelectedDateTime = (DateTime)SelectDateTimeParameters.SelectedDateTime;
                        OnPropertyChanged(nameof(SelectedDateTimeText));
                    }
                    SelectedDuration = SelectDateTimeParameters.SelectedDuration!;
                }

                #endregion
                
                #region Recebe parâmetro Goalkeeper
                // Reconciles local goalkeepers with the list returned by the specific-goalkeeper
                // page, matching by Id. For example, local [A, B] and returned [B, C] add C and
                // remove A. ToList snapshots are taken because the collections are changed while
                // iterating.
                if ( parameters.ContainsKey("Goalkeepers"))
                {
                    var goalkeepers = parameters.GetValue<AppObservableCollection<GoalkeeperModel>>("Goalkeepers");
                    foreach (var sgk in goalkeepers.ToList().Where(gk => Goalkeepers.FirstOrDefault(x => x.Id == gk.Id) == null))
                    {
                        var removeGk = RecommendedGoalkeepers.FirstOrDefault(x => x.Id == sgk.Id);
                        if (removeGk != null) RecommendedGoalkeepers.Remove(removeGk);
                        Goalkeepers.Add(sgk);
                    }

                    foreach (var gk in Goalkeepers.ToList().Select(gk => new { gk, g = goalkeepers.FirstOrDefault(x => x.Id == gk.Id) }).Where(a => a.g == null).Select(a => a.gk))
                    {
                        // RemoveGoalkeeper also returns recommended goalkeepers to their list and
                        // raises the count properties.
                        RemoveGoalkeeper(gk);
                    }

                    if (GoalkeepersCount == MaxGoalkeepersNumber)
                    {
                        // Reaching four closes the drawer through the one-shot flag, so the setter
                        // skips the extra-fee popup.
                        ActionComingFromMaxGoalkeepersNumber = true;
                        IsShowingGoalkeeperDrawer = false;
                    }
                }
                #endregion
                
                OnPropertyChanged(nameof(HasRecommendedGoalkeepers));
                OnPropertyChanged(nameof(RandomGoalkeepersCount));
                OnPropertyChanged(nameof(SpecificGoalkeepersCount));
                OnPropertyChanged(nameof(GoalkeepersCount));
                OnPropertyChanged(nameof(HasGoalkeepers));
                OnPropertyChanged(nameof(CanAddGoalkeepers));
                if (SpecificGoalkeepersPageOpen is false)
                {
                    OnPropertyChanged(nameof(PriceTotal));
                    OnPropertyChanged(nameof(HasAllData));
                    ConfirmConvocationCommand.NotifyCanExecuteChanged();
                    if (HasAllData)
                    {
                        ActionComingFromExtraFee = false;
                        await LoadPrice();
                    }
                }
                // Loads the price when none is loaded and all data is present, or when a price
                // exists but a sub-page marked it stale.
                if ((PricePerGoalkeeper == decimal.Zero && HasAllData) || ((PricePerGoalkeeper > decimal.Zero) && (SelectDateTimeParameters.ShouldRecalculatePrice || SelectedPlaceParameters.ShouldRecalculatePrice)))
                {
                    ActionComingFromExtraFee = false;
                    await LoadPrice();
                }
                OnPropertyChanged(nameof(PriceTotal));
                OnPropertyChanged(nameof(HasAllData));
                ConfirmConvocationCommand.NotifyCanExecuteChanged();
                break;
            }
            case NavigationMode.New:
            {
                
                // Adds the goalkeeper named by the nickname parameter, first setting the
                // convocation gender from the goalkeeper's genre. An unavailable goalkeeper is
                // only reported with an error snackbar.
                if (parameters.ContainsKey("nickname"))
                {
                    var nickname = parameters.GetValue<string>("nickname");
                    var getGoalkeeperAsync = await _apiServices.GetGoalkeeperAsync(nickname);
                    if (getGoalkeeperAsync.Success)
                    {
                        var gk = getGoalkeeperAsync.Result;
                        SelectedPlaceParameters.Gender = gk.Genre.GetValueOrDefault() == GoalkeeperModelGenre.Female
                            ? ConvocationModelGender.Female
                            : ConvocationModelGender.Male;
                        if (gk.Availability is not GoalkeeperModelAvailability.Available)
                        {
                            await AppDialogService.ShowSnackBarError(gk.Genre.GetValueOrDefault() == GoalkeeperModelGenre.Female
                                ? _loc["FemaleGoalkeeperUnavailableMessage"]
                                : _loc["MaleGoalkeeperUnavailableMessage"]);
                        }
                        else
                        {
                            // The goalkeeper is removed from the recommended list if present, then
                            // added directly without going through AddGoalkeeper.
                            var rgkToRemove = RecommendedGoalkeepers?.FirstOrDefault(x => x.Id == gk.Id);
                            if (rgkToRemove is not null)
                                RecommendedGoalkeepers?.Remove(rgkToRemove);
                            Goalkeepers.Add(gk);
                            OnPropertyChanged(nameof(HasRecommendedGoalkeepers));
                            OnPropertyChanged(nameof(RandomGoalkeepersCount));
                            OnPropertyChanged(nameof(SpecificGoalkeepersCount));
                            OnPropertyChanged(nameof(GoalkeepersCount));
                            OnPropertyChanged(nameof(HasGoalkeepers));
                            OnPropertyChanged(nameof(CanAddGoalkeepers));
                            OnPropertyChanged(nameof(HasAllData));
                            await AppDialogService.ShowSnackBarSuccess(gk.Genre.GetValueOrDefault() == GoalkeeperModelGenre.Female
                                ? string.Format(_loc["FemaleGoalkeeperAddedFormat"], gk.NameAndNickName)
                                : string.Format(_loc["MaleGoalkeeperAddedFormat"], gk.NameAndNickName));
                        }
                    }
                    else if (getGoalkeeperAsync.Message is not null)
                    {
                        await AppDialogService.ShowAlertAsync(getGoalkeeperAsync.Message);
                    }
                }
                // Validates a voucher code passed in. Only an Available status keeps the code; any
                // other status clears it and shows the matching message. A null status leaves the
                // message empty and also clears the code.
                if (parameters.ContainsKey("voucher"))
                {
                    VoucherCode = parameters.GetValue<string>("voucher");
                    if (VoucherCode.HasValue())
                    {
                        var voucherValidateAsync = await _apiServices.ValidateVoucherAsync(VoucherCode);
                        if (voucherValidateAsync.Success)
                        {
                            var voucher = voucherValidateAsync.Result;
                            var message = "";
                            var isValid = voucher.Status == VoucherValidateModelStatus.Available;
                            if (voucher.Status is not null)
                            {
                                switch (voucher.Status)
                                {
                                    case VoucherValidateModelStatus.Available:
                                        message = string.Format(_loc["VoucherValidBalanceFormat"], voucher.Value.ToReais());
                                        break;
                                    case VoucherValidateModelStatus.Blocked:
                                        message = _loc["VoucherInUseMessage"];
                                        break;
                                    case VoucherValidateModelStatus.Unavailable:
                                        message = _loc["VoucherUsedMessage"];
                                        break;
                                    case VoucherValidateModelStatus.Expired:
                                        message = _loc["VoucherExpiredMessage"];
                                        break;
                                    case VoucherValidateModelStatus.Invalid:
                                        message = _loc["VoucherInvalidMessage"];
                                        break;
                                    default:
                                        // A status outside the handled values throws.
                                        throw new ArgumentOutOfRangeException();
                                }
                            }
                            if (isValid)
                            {
                                await AppDialogService.ShowToastSuccess(_loc["VoucherAppliedSuccessMessage"]);
                            }
                            else
                            {
                                VoucherCode = "";
                                await AppDialogService.ShowToastError(message);
                            }
                        }
                        else if (voucherValidateAsync.Message is not null)
                        {
                            await AppDialogService.ShowAlertAsync(voucherValidateAsync.Message);
                        }
                    }
                }
                
                // The key's presence is enough; its value is not read.
                if (parameters.ContainsKey("MyWalletPage"))
                {
                    await AppDialogService.ShowAlertAsync(_loc["UseCashbackInConvocationInstruction"], _loc["CashbackInConvocationLabel"]);
                }
                break;
            }
        }
    }
}
