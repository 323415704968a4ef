/*
 * Drives a ranking search page: the user picks name, gender, state, city, year and month filters,
 * then `Search` asks the API for the ranking through `RankingLoader`. Most filter setters call
 * `CheckFilter`, which sets `FilterStatus` to "None" or "Clear". `FilterTapped` acts on that
 * status, and after a non-empty result the loader sets it to "Show". State and city come back from
 * separate pages through `OnNavigatedTo`, while year, month and gender are chosen in drawers.
 * `RankingLoader` reads the current filter values each time it loads, so a change only takes
 * effect on the next `Search` or `ReloadData`.
 */
using CommunityToolkit.Maui.Converters;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using TordeVo.AppConfig;
using TordeVo.Common;
using TordeVo.Common.Extensions;
using TordeVo.Extensions;
using TordeVo.Helpers;
using TordeVo.Models.Enums;
using TordeVo.Models.GeneralApiModels;
using TordeVo.Services;
using TordeVo.Services.ApiConnection;
using TordeVo.Services.ApiConnection.Interfaces;
using Microsoft.Maui.Adapters;
using Microsoft.Maui.Layouts;
using Plugin.LocalNotification;
using Prism.Navigation;
using System.Globalization;
using TordeVo.Models.Enums.ApiEnums;

namespace TordeVo.ViewModels;

public partial class RankingHistoryPageViewModel : ViewModelBase
{
    /// <summary>
    /// Used only inside `RankingLoader.LoadAction` to fetch the ranking.
    /// </summary>
    readonly IApiServices _apiServices;

    #region Public Properties

    /// <summary>
    /// The full twelve-month list, built once in `InitFilterData`; `Months` is rebuilt as a fresh
    /// copy of it whenever the year changes.
    /// </summary>
    [ObservableProperty]
    private IEnumerable<NameValue<int>> _monthsList;

    /// <summary>
    /// Invoked without a null check after a non-empty result, so it must be assigned before the
    /// first successful search.
    /// </summary>
    [ObservableProperty]
    private Action _hideFilter;

    /// <summary>
    /// Invoked from `FilterTapped` when the status is "Show"; it must be assigned by then.
    /// </summary>
    [ObservableProperty]
    private Action? _showFilter;

    [ObservableProperty]
    private DataLoader<ApiResultNew<ICollection<RankingModel>>> _rankingLoader;

    [ObservableProperty]
    private AppObservableCollection<RankingModel> _goalkeepers;

    [ObservableProperty]
    private VirtualListViewAdapter<RankingModel> _data;

    [ObservableProperty]
    private bool _isShowingDrawer;

    [ObservableProperty]
    private List<NameValue<int>>? _years;

    [ObservableProperty]
    private List<NameValue<int>>? _months;

    [ObservableProperty]
    private NameValue<int?>? _selectedMonth;

    [ObservableProperty]
    private bool _isShowingMonthDrawer;

    /// <summary>
    /// Called directly by `ToggleFilterVisibility`, which throws if this is still null.
    /// </summary>
    [ObservableProperty]
    private Action _toggleFilter;

    /// <summary>
    /// Holds "None", "Clear" or "Show", and `FilterTapped` switches on these exact strings.
    /// </summary>
    [ObservableProperty]
    private string? _filterStatus;

    /// <summary>
    /// `SearchCommand` can run only while this is false, so each change refreshes its can-execute
    /// state and blocks a second search during a load.
    /// </summary>
    public bool IsLoading
    {
        get => _isLoading;
        set
        {
            SetProperty(ref _isLoading, value);
            SearchCommand.NotifyCanExecuteChanged();
        }
    }

    public bool IsShowingYearDrawer
    {
        get => _isShowingYearDrawer;
        set
        {
            SetProperty(ref _isShowingYearDrawer, value);
            CheckFilter();
        }
    }

    public NameValue<string> SelectedState
    {
        get => _selectedState;
        set
        {
            SetProperty(ref _selectedState, value);
            CheckFilter();
        }
    }

    public NameValue<string> SelectedCity
    {
        get => _selectedCity;
        set
        {
            SetProperty(ref _selectedCity, value);
            CheckFilter();
        }
    }

    /// <summary>
    /// A year change resets the month drawer list, so `MonthsList` must already be built; `new
    /// List` throws on a null source.
    /// </summary>
    public NameValue<int?> SelectedYear
    {
        get
        {
            return _selectedYear;
        }
        set
        {
            SetProperty(ref _selectedYear, value);
            Months = new List<NameValue<int>>(MonthsList);
            CheckFilter();
        }
    }

    public string? Name
    {
        get
        {
            return _name;
        }
        set
        {
            SetProperty(ref _name, value);
            CheckFilter();
        }
    }

    public string? Gender
    {
        get
        {
            return _gender;
        }
        set
        {
            SetProperty(ref _gender, value);
            CheckFilter();
        }
    }

    #endregion

    #region Public Commands

    public IRelayCommand ClearFiltersCommand { get; private set; }

    public IRelayCommand SelectMonthCommand { get; private set; }

    public IRelayCommand ShowGenderDrawerCommand { get; private set; }

    public IAsyncRelayCommand<string> SelectGenderCommand { get; private set; }

    public IAsyncRelayCommand ExecuteCommand { get; private set; }

    public IRelayCommand ToggleFilterVisibilityCommand { get; private set; }

    public IRelayCommand SelectYearCommand { get; private set; }

    public IAsyncRelayCommand FilterTappedCommand { get; private set; }

    public IAsyncRelayCommand SearchCommand { get; private set; }
    #endregion

    #region Private
    /// <summary>
    /// Backing fields for the hand-written properties above, whose setters add `CheckFilter` or
    /// command refresh calls.
    /// </summary>
    bool _isLoading, _isShowingYearDrawer;
    NameValue<string> _selectedState;
    NameValue<string> _selectedCity;
    NameValue<int?> _selectedYear;
    string _name;
    string _gender;
    #endregion

    #region Methods

    /// <summary>
    /// `RankingLoaderExecute` runs before any command exists, so it must not set `IsLoading`, whose
    /// setter uses `SearchCommand`.
    /// </summary>
    public RankingHistoryPageViewModel(
            INavigationService navigationService,
            IApiServices apiServices) : base(navigationService)
    {
        _apiServices = apiServices;
        RankingLoaderExecute();

        ClearFiltersCommand = new RelayCommand(ClearFilters);
        SelectMonthCommand = new RelayCommand<NameValue<int>>(SelectMonth);
        ShowGenderDrawerCommand = new RelayCommand(ShowGenderDrawer);
        SelectGenderCommand = new AsyncRelayCommand<string>(SelectGender);
        ExecuteCommand = new AsyncRelayCommand<string>(Execute);
        ToggleFilterVisibilityCommand = new RelayCommand(ToggleFilterVisibility);
        SelectYearCommand = new RelayCommand<NameValue<int>>(SelectYear);
        FilterTappedCommand = new AsyncRelayCommand(FilterTapped);
        SearchCommand = new AsyncRelayCommand(Search, () => !IsLoading);
    }

    public override void Initialize(INavigationParameters parameters)
    {
        base.Initialize(parameters);

        InitFilterData();
    }

    public override void OnNavigatedTo(INavigationParameters parameters)
    {
        base.OnNavigatedTo(parameters);

        // Results from the state and city pages arrive only when returning back, so any other
        // navigation mode leaves the filters untouched.
        var navigationMode = parameters.GetNavigationMode();

        if (navigationMode != NavigationMode.Back)
        {
            return;
        }

        var state = parameters.GetValueOfType<StateModel>();
        if (state != null)
        {
            // Uses the state code as both name and value, and drops the city only when the state
            // actually changed, because a city belongs to one state.
            var sName = SelectedState.Name;
            SelectedState = new NameValue<string>(state.Code, state.Code);
            if (SelectedState.Name != sName)
                SelectedCity = new(null, null);
        }

        var city = parameters.GetValueOfType<CityModel>();
        if (city != null)
        {
            SelectedCity = new NameValue<string>(city.Name, city.Name);
        }
    }

    void InitFilterData()
    {
        // Covers 2016 through the current year inclusive; in 2024 that is 2024 - 2016 + 1 = 9
        // entries.
        var years = Enumerable.Range(2016, DateTime.Today.Year - 2016 + 1)
            .Select(x => new NameValue<int>(x.ToString(), x));

        // Month names come from the current culture, with the first letter upper-cased.
        MonthsList = Enumerable.Range(1, 12)
            .Select(x => new NameValue<int>(DateTimeFormatInfo.CurrentInfo.GetMonthName(x).ToUpperFirstLetter(), x));

        Years = new List<NameValue<int>>(years);

        Months = new List<NameValue<int>>(MonthsList);
    }

    public void ClearFilters()
    {
        // Clearing city and state runs `CheckFilter`, which overwrites this "None". For example,
        // with `Name` "Ana" the status becomes "Clear" and year and month are blanked. With
        // nothing else set it stays "None", and year and month fall back to today's.
        FilterStatus = "None";
        SelectedCity = new(null, null);
        SelectedState = new(null, null);

        if (FilterStatus == "Clear")
        {
            SelectedYear = new(null, null);
            SelectedMonth = new(null, null);
        }
        else
        {
            var now = DateTime.Today;

            // Reuses the list entry for the current year when there is one, otherwise builds the
            // same name and value directly.
            var y = Years?.FirstOrDefault(x => x.Value == now.Year);
            SelectedYear = y != null ? new(y.Name, y.Value) : new(now.Year.ToString(), now.Year);

            var m = Months?.FirstOrDefault(x => x.Value == now.Month);
            SelectedMonth = m != null ? new(m.Name, m.Value) : new(DateTimeFormatInfo.CurrentInfo.GetMonthName(now.Month).ToUpperFirstLetter(), now.Month);
        }

        // Clearing the name runs `CheckFilter` again, so the final status reflects whether year
        // and month were blanked or set to today.
        Name = null;
    }

    void ShowGenderDrawer()
    {
        IsShowingDrawer = true;
    }

    Task SelectGender(string gender)
    {
        IsShowingDrawer = false;
        Gender = gender;
        return Task.CompletedTask;
    }

    void ClearState()
    {
        // Only Error and Empty are reset, so a stale error or empty view is not shown when
        // returning; Loading and Success are left alone.
        if (RankingLoader.State == LayoutState.Error || RankingLoader.State == LayoutState.Empty)
            RankingLoader.SetState(LayoutState.None);
    }

    Task Execute(string? option)
    {
        switch (option)
        {
            case "City":
                {
                    // Cities are listed per state, so the city page opens only once a state is
                    // chosen; otherwise a toast asks for one.
                    if (SelectedState.Value.HasValue())
                    {
                        ClearState();

                        return NavigationService.NavigateExAsync("CitiesPage", ("uf", SelectedState.Value));
                    }
                    else
                        AppDialogService.ShowToastError("Selecione o estado");

                    return Task.CompletedTask;
                }

            case "State":
                {
                    ClearState();

                    return NavigationService.NavigateExAsync("StatesPage");
                }

            case "Year":
                {
                    IsShowingYearDrawer = true;
                    return Task.CompletedTask;
                }

            case "Month":
                {
                    IsShowingMonthDrawer = true;
                    return Task.CompletedTask;
                }

            default:
                return Task.CompletedTask;
        }
    }

    public void ReloadData()
    {
        RankingLoader.Load();
    }

    void SelectMonth(NameValue<int> item)
    {
        ClearState();

        SelectedMonth = new(item.Name, item.Value);
        IsShowingMonthDrawer = false;
    }

    void SelectYear(NameValue<int> item)
    {
        ClearState();

        SelectedYear = new(item.Name, item.Value);
        IsShowingYearDrawer = false;
    }

    void ToggleFilterVisibility()
    {
        ToggleFilter.Invoke();
    }

    public void CheckFilter()
    {
        // Gender is not counted. The status is "None" only when name, city, state, year and month
        // are all empty; setting any single one of them makes it "Clear".
        if (!Name.HasValue() && (SelectedCity?.Value.HasValue() != true && SelectedState?.Value.HasValue() != true
                    && SelectedYear?.Value.HasValue != true && SelectedMonth?.Value.HasValue != true))
        {
            FilterStatus = "None";
        }
        else
        {
            FilterStatus = "Clear";
        }
    }

    Task FilterTapped()
    {
        switch (FilterStatus)
        {
            case "Clear":
                // `ClearFilters` can leave the status at "Clear" through its setters, so it is
                // forced back to "None" afterwards.
                ClearFilters();
                ClearState();
                FilterStatus = "None";
                break;
            case "Show":
                // Reopens the filter hidden after a successful search, then recomputes "None" or
                // "Clear" from the current values.
                ShowFilter();
                CheckFilter();
                break;
            case "None":
            default:
                break;
        }
        return Task.CompletedTask;
    }

    Task Search()
    {
        IsLoading = true;

        // Takes focus off the entry bound to `Name` before loading.
        View.FindElementByPropertyBinding<Entry>(nameof(Name), Entry.TextProperty).Unfocus();

        RankingLoader.Load();

        return Task.CompletedTask;
    }

    void RankingLoaderExecute()
    {
        // Sets the starting state before any load: an empty collection, status "None" and a
        // default gender.
        Goalkeepers = new AppObservableCollection<RankingModel>();

        FilterStatus = "None";

        // A signed-in goalkeeper starts with their own gender, "Feminino" for female and
        // "Masculino" otherwise; everyone else starts with "Masculino". `LoadAction` maps this
        // string back to the enum.
        Gender = PrisaviaSettings.IsGoalkeeper ? PrisaviaSettings.User.Current.Goalkeeper.Genre.GetValueOrDefault() == GoalkeeperModelGenre.Female ? "Feminino" : "Masculino" : "Masculino";

        // Nothing loads until Search or ReloadData calls Load.
        RankingLoader = new()
        {
            ForceSetLoadingStateEvenAfterSuccess = true,
            LoadAction = () =>
            {
                // Only the first 20 results are requested, and the index is always 0 here.
                return _apiServices.GetRankingAsync(
                    index: 0,
                    count: 20,
                    year: SelectedYear.Value,
                    month: SelectedMonth.Value,
                    uf: SelectedState.Value,
                    city: SelectedCity.Value,
                    name: Name,
                    gender: Gender == "Feminino" ? GoalkeeperModelGenre.Female : GoalkeeperModelGenre.Male);
            },
            OnFinishLoad = l =>
            {
                // A null or unsuccessful response skips all updates and only ends loading, so the
                // previous list stays in place.
                var retApi = l.Data;

                if (retApi is not null && retApi.Success)
                {
                    AppUtils.RunOnMainThreadIfNeeded(async () =>
                    {
                        // Results pass through `RankingFilterHelper.ApplyDynamicRankingRules`
                        // before display, so the shown count can be lower than the API's.
                        List<RankingModel> filteredList = RankingFilterHelper.ApplyDynamicRankingRules(l.Data.Result);

                        // A new adapter is created for every result rather than updating the old
                        // one.
                        Data = new VirtualListViewAdapter<RankingModel>(filteredList);

                        OnPropertyChanged(nameof(Data));

                        // The empty check uses the list after the rules are applied, so a
                        // non-empty API result can still show the Empty state.
                        if (filteredList.Count == 0)
                        {
                            l.SetState(LayoutState.Empty);
                        }
                        else
                        {
                            l.SetState(LayoutState.Success);
                            // After a hit the filter panel is hidden, and the status becomes
                            // "Show" so the next tap on the filter reopens it.
                            HideFilter();
                            FilterStatus = "Show";
                        }

                        // Set inside the main-thread callback, so the search stays disabled until
                        // the list and state are updated.
                        IsLoading = false;
                    });
                }
                else
                    IsLoading = false;
            }
        };
    }
    #endregion
}
