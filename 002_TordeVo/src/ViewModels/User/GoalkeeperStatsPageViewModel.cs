/*
 * Loads and shows a goalkeeper's scouting statistics for a chosen time frame (week, month, year or
 * a custom period), an optional field type and an optional comparison with the equal-length span
 * just before it. The constructor registers property-change handlers through LoadDataExecute, so
 * changing the time frame, field type or compare flag calls LoadData. LoadData computes both
 * ranges, clamps them to a floor date, and fetches one or two API results into Data. A custom
 * period is built from calendar taps in ChangeDateSelection and applied by DaySelectedCommand,
 * which stores the range, reloads and then clears the calendar. LoadInitialData fetches the field
 * types and sets the time frame to WEEK.
 */
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using PrisaVia.Extensions;
using TordeVo.AppConfig;
using TordeVo.Helpers;
using TordeVo.Models.GeneralApiModels;
using TordeVo.Services;
using TordeVo.Services.ApiConnection;
using TordeVo.Services.ApiConnection.Interfaces;
using LocalizationResourceManager.Maui;
using Microsoft.Maui.ApplicationModel;
using MonkeyCache.FileStore;
using Prism.Commands;
using Prism.Navigation;
using Sentry;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using XCalendar.Core.Enums;
using XCalendar.Core.Models;

namespace TordeVo.ViewModels.User;

public partial class GoalkeeperStatsPageViewModel : ViewModelBase
{
    #region Constant fields with Magic Numbers to prevent anti-pattern
    /// <summary>
    /// Values of SelectedTimeFrameIndex; NONE also serves as the Id of the "all" field type, which
    /// LoadData turns into a null field type id.
    /// </summary>
    public const int NONE = -1;
    public const int WEEK = 0;
    public const int MONTH = 1;
    public const int YEAR = 2;
    public const int PERIOD = 3;
    /// <summary>
    /// Bounds of the random UserAverage, drawn in the range from 4 up to but not including 5.
    /// </summary>
    private const double minValue = 4d;
    private const double maxValue = 5d;
    #endregion

    #region Other fields
    /// <summary>
    /// Keyed 1 to 12 only, so Month must stay in that range for MonthName to resolve; PrevMonth and
    /// NextMonth wrap to keep it there.
    /// </summary>
    private readonly Dictionary<int, string> _monthNames;
    /// <summary>
    /// Floor date applied to every start and end in LoadData and to MinimumDate.
    /// </summary>
    private readonly DateTime _minimumLimitDate;

    private readonly IApiServices _apiServices;
    private readonly ILocalizationResourceManager _loc;

    [ObservableProperty]
    private GoalkeeperStatistics _data;

    /// <summary>
    /// Last week, month or year index chosen; restored when the calendar drawer closes without a
    /// complete range.
    /// </summary>
    [ObservableProperty]
    private int _lastSelectedTimeFrameIndex;

    [ObservableProperty]
    private int? _selectedTimeFrameIndex;

    [ObservableProperty]
    private string _periodFilterText;

    [ObservableProperty]
    private bool _hideValues;

    [ObservableProperty]
    private bool _isShowingDrawer;

    [ObservableProperty]
    private FieldTypeModel _selectedFieldType;

    [ObservableProperty]
    private string _goalkeeperName;

    [ObservableProperty]
    private string _goalkeeperImage;

    [ObservableProperty]
    private DateTime _minimumDate;

    [ObservableProperty]
    private DateTime _userRegisterDate;

    [ObservableProperty]
    private double _userAverage;

    [ObservableProperty]
    private DateTime _maximumDate;

    private int _month;
    public int Month
    {
        get => _month;
        set
        {
            // MonthName is computed from Month, so it is raised here as well.
            SetProperty(ref _month, value);
            OnPropertyChanged(nameof(MonthName));
        }
    }

    [ObservableProperty]
    private DateTime? _lastSelectedPeriodStartDate;

    [ObservableProperty]
    private DateTime? _lastSelectedPeriodEndDate;

    [ObservableProperty]
    private bool _isShowingCalendarDrawer;

    public string MonthName => _monthNames[Month];

    private readonly Random _rng = new();

    [ObservableProperty]
    private DateTime? _selectedDate;

    private DateTime? _selectedStartDate;
    public DateTime? SelectedStartDate
    {
        get => _selectedStartDate;
        set
        {
            // DaySelectedCommand can execute only when a start date exists, so its state is
            // refreshed on every change.
            SetProperty(ref _selectedStartDate, value);
            DaySelectedCommand.NotifyCanExecuteChanged();
        }
    }

    private DateTime? _selectedEndDate;
    public DateTime? SelectedEndDate
    {
        get => _selectedEndDate;
        set
        {
            SetProperty(ref _selectedEndDate, value);
            DaySelectedCommand.NotifyCanExecuteChanged();
        }
    }

    private List<DateTime> _selectedDates;
    public List<DateTime> SelectedDates
    {
        get => _selectedDates;
        set
        {
            SetProperty(ref _selectedDates, value);
            DaySelectedCommand.NotifyCanExecuteChanged();
        }
    }

    [ObservableProperty]
    private int _year;

    [ObservableProperty]
    private Action<int> _unselectAllTabs;

    [ObservableProperty]
    private bool _shouldCompare;

    [ObservableProperty]
    private Calendar<CalendarDay> _myCalendar = new();

    [ObservableProperty]
    private AppObservableCollection<FieldTypeModel> _fieldTypesList = [];

    public IRelayCommand ChangeDateSelectionCommand { get; private set; }

    public IRelayCommand NavigateCalendarCommand { get; private set; }

    public IRelayCommand ToggleShowValuesCommand { get; private set; }

    public IRelayCommand ShowFieldTypesCommand { get; private set; }

    public IAsyncRelayCommand<FieldTypeModel> SelectFieldTypeCommand { get; private set; }

    public IAsyncRelayCommand DaySelectedCommand { get; private set; }

    public IRelayCommand PrevMonthCommand { get; private set; }

    public IRelayCommand NextMonthCommand { get; private set; }

    public IRelayCommand ShowCalendarCommand { get; private set; }
    #endregion
    public GoalkeeperStatsPageViewModel(
        INavigationService navigationService, IApiServices apiServices, ILocalizationResourceManager loc) : base(navigationService)
    {
        _apiServices = apiServices;
        _loc = loc;

        // Names are looked up once here, so MonthName keeps the strings resolved at construction.
        _monthNames = new()
        {
            { 1, _loc["MonthJanuary"] },
            { 2, _loc["MonthFebruary"] },
            { 3, _loc["MonthMarch"] },
            { 4, _loc["MonthApril"] },
            { 5, _loc["MonthMay"] },
            { 6, _loc["MonthJune"] },
            { 7, _loc["MonthJuly"] },
            { 8, _loc["MonthAugust"] },
            { 9, _loc["MonthSeptember"] },
            { 10, _loc["MonthOctober"] },
            { 11, _loc["MonthNovember"] },
            { 12, _loc["MonthDecember"] },
        };

        // Handlers are registered before the assignments below; the time frame handler ignores
        // NONE, so setting it here starts no load.
        LoadDataExecute();
        SelectedTimeFrameIndex = NONE;
        Year = DateTime.Now.Year;
        Month = DateTime.Now.Month;
        GoalkeeperName = PrisaviaSettings.CurrentUser.FullName;
        GoalkeeperImage = PrisaviaSettings.CurrentUser.ImageUrl;
        UserRegisterDate = PrisaviaSettings.CurrentUser.CreatedDateTime;

        _minimumLimitDate = new DateTime(2021, 5, 1);
        // The later of the registration date and the floor, taken at start of day; a user
        // registered before the floor gets the floor date.
        MinimumDate = (UserRegisterDate > _minimumLimitDate ? UserRegisterDate : _minimumLimitDate).StartOfDay();
        MaximumDate = DateTime.Now;

        MyCalendar.SelectionType = SelectionType.Range;
        // Calendar navigation is limited to the span from MinimumDate to now and stops at both
        // ends instead of looping.
        MyCalendar.NavigationLowerBound = MinimumDate;
        MyCalendar.NavigationUpperBound = MaximumDate;
        MyCalendar.NavigationLoopMode = NavigationLoopMode.StopAtEnds;
        MyCalendar.AutoRowsIsConsistent = false;

        // NextDouble gives a value in [0, 1); times (5 - 4) plus 4 maps it into [4, 5), e.g. 0.25
        // becomes 4.25.
        UserAverage = _rng.NextDouble() * (maxValue - minValue) + minValue;

        ChangeDateSelectionCommand = new RelayCommand<CalendarDay>(ChangeDateSelection);
        NavigateCalendarCommand = new RelayCommand<int>(NavigateCalendar);
        ToggleShowValuesCommand = new RelayCommand(ToggleShowValues);
        ShowFieldTypesCommand = new RelayCommand(ShowFieldTypes);
        SelectFieldTypeCommand = new AsyncRelayCommand<FieldTypeModel>(SelectFieldType);
        DaySelectedCommand = new AsyncRelayCommand(DaySelected, () => SelectedStartDate.HasValue);
        PrevMonthCommand = new RelayCommand(PrevMonth);
        NextMonthCommand = new RelayCommand(NextMonth);
        ShowCalendarCommand = new RelayCommand(ShowCalendar);
    }

    public override void Initialize(INavigationParameters parameters)
    {
        base.Initialize(parameters);

        // The "all" entry is added ahead of the types that LoadInitialData appends, and is
        // selected by default.
        var allFieldTypesTemp = new FieldTypeModel()
        {
            Id = NONE,
            Name = _loc["AllLabel"]
        };
        FieldTypesList.Add(allFieldTypesTemp);
        SelectedFieldType = allFieldTypesTemp;
        OnPropertyChanged(nameof(SelectedFieldType));

        //Call it at the end and avoid setting HideValue different than default during data load or initialization
        ListenToPropertyChanges = true;
    }

    public override void OnNavigatedTo(INavigationParameters parameters)
    {
        base.OnNavigatedTo(parameters);

        var navigationMode = parameters.GetNavigationMode();
    }

    public void ChangeDateSelection(CalendarDay calendarDay)
    {
        // Taps on invalid days leave the current selection untouched.
        if (calendarDay.IsInvalid)
        {
            return;
        }

        // The first valid tap sets the start and marks it. Any later tap sets the end and marks
        // both ends in date order, so the bound start and end dates cover the whole range.
        MyCalendar.SelectedDates.Clear();
        // RangeSelectionStart is cleared only by DaySelected, so a third tap keeps the first start
        // and replaces the end.
        if (MyCalendar.RangeSelectionStart is null)
        {
            MyCalendar.RangeSelectionStart = calendarDay.DateTime;
            MyCalendar.SelectedDates.Add(calendarDay.DateTime);
        }
        else
        {
            MyCalendar.RangeSelectionEnd = calendarDay.DateTime;
            var rangeStart = MyCalendar.RangeSelectionStart.Value;
            MyCalendar.SelectedDates.Add(rangeStart <= calendarDay.DateTime ? rangeStart : calendarDay.DateTime);
            MyCalendar.SelectedDates.Add(rangeStart <= calendarDay.DateTime ? calendarDay.DateTime : rangeStart);
        }

        if (!MyCalendar.SelectedDates.Any())
        {
            return;
        }

        // SelectedDates holds the earlier date first, so these are the range start and end, or the
        // same day twice after a single tap.
        SelectedStartDate = MyCalendar.SelectedDates.FirstOrDefault();
        SelectedEndDate = MyCalendar.SelectedDates.LastOrDefault();
    }

    public void NavigateCalendar(int amount)
    {
        // Navigate takes a TimeSpan, so the month step is converted to a time delta; AddMonths
        // clamps the day, so from a 31st one month forward lands on the last day of a shorter
        // month.
        DateTime target = MyCalendar.NavigatedDate.AddMonths(amount);
        TimeSpan delta = target - MyCalendar.NavigatedDate;
        MyCalendar.Navigate(delta);
    }

    private void ToggleShowValues() => HideValues = !HideValues;

    private void ShowFieldTypes() => IsShowingDrawer = true;

    private Task SelectFieldType(FieldTypeModel fieldType)
    {
        IsShowingDrawer = false;

        // Reselecting the current type only closes the drawer; assigning a different one fires the
        // SelectedFieldType handler, which reloads.
        if (fieldType == SelectedFieldType)
            return Task.CompletedTask;

        SelectedFieldType = fieldType;
        OnPropertyChanged(nameof(SelectedFieldType));

        return Task.CompletedTask;
    }

    private async Task LoadData()
    {
        // Each frame starts from today's full day and moves start back; the previous range always
        // ends one second before start and covers the same length.
        var now = DateTime.Now.Date;

        var start = now.StartOfDay();
        var end = now.EndOfDay();

        //Allways compare with 0 to 23:59:59

        DateTime previousStart = now.StartOfDay();
        DateTime previousEnd = now.EndOfDay();

        switch (SelectedTimeFrameIndex)
        {
            case WEEK:
                start = start.FirstDayOfWeek();
                // Example: the previous range for WEEK begins seven days before the week's first
                // day and ends one second before that day.
                previousStart = start.AddDays(-7);
                previousEnd = start.AddSeconds(-1);
                break;
            case MONTH:
                start = start.FirstDayOfMonth();
                previousStart = start.AddMonths(-1);
                previousEnd = start.AddSeconds(-1);
                break;
            case YEAR:
                start = start.FirstDayOfTheYear();
                previousStart = start.AddYears(-1);
                previousEnd = start.AddSeconds(-1);
                break;
            case PERIOD:

                // Missing period dates fall back to today's start or end.
                if (LastSelectedPeriodStartDate.HasValue)
                {
                    start = LastSelectedPeriodStartDate.Value;
                }

                if (LastSelectedPeriodEndDate.HasValue)
                {
                    end = LastSelectedPeriodEndDate.Value.EndOfDay();
                }

                // TotalDays is fractional; for three full days it is just under 3, so
                // previousStart lands just after midnight three days before start.
                var dayCount = (end - start).TotalDays;
                previousStart = start.AddDays(-dayCount);
                previousEnd = start.AddSeconds(-1);
                // Closing the drawer fires its handler, but during DaySelected both selected dates
                // are still set, so the handler returns without restoring the old frame.
                IsShowingCalendarDrawer = false;
                break;
        }

        // Every bound is raised to the floor, so a range entirely before it collapses onto the
        // floor date.
        start = start < _minimumLimitDate ? _minimumLimitDate : start;
        end = end < _minimumLimitDate ? _minimumLimitDate : end;
        previousStart = previousStart < _minimumLimitDate ? _minimumLimitDate : previousStart;
        previousEnd = previousEnd < _minimumLimitDate ? _minimumLimitDate : previousEnd;

        var periodFilterText = string.Format(
            _loc["PeriodFilterBaseFormat"],
            start.ToString("dd/MM/yyyy"),
            end.ToString("dd/MM/yyyy"));

        // The comparison suffix is appended only while ShouldCompare is true.
        var compareText = ShouldCompare
            ? string.Format(
                _loc["PeriodFilterCompareSuffixFormat"],
                previousStart.ToString("dd/MM/yyyy"),
                previousEnd.ToString("dd/MM/yyyy"))
            : string.Empty;

        PeriodFilterText = periodFilterText + compareText + ":";

        // Cleared before the request so the previous statistics are not shown while loading or
        // after a failure.
        Data = null;

        OnPropertyChanged(nameof(Data));

        try
        {
            // One 60-second timeout covers both requests.
            using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(60));

            if (SelectedFieldType == null)
            {
                await AppDialogService.ShowToastError(_loc["FieldTypeNotSelectedMessage"]);
                return;
            }

            var fieldTypeId = SelectedFieldType.Id != NONE ? SelectedFieldType.Id : (int?)null;

            var callCurrent = _apiServices.GetScoutAsync(start, end, fieldTypeId, cts.Token);
            // Without comparison an already completed empty result keeps WhenAll at two tasks, and
            // previous.Result is read from it.
            var callPrevious = ShouldCompare
                ? _apiServices.GetScoutAsync(previousStart, previousEnd, fieldTypeId, cts.Token)
                : Task.FromResult(new ApiResultNew<GoalkeeperScoutModel>());

            // ConfigureAwait(false) lets the rest run off the UI thread, which is why Data is set
            // through MainThread below.
            var calls = await Task.WhenAll(callCurrent, callPrevious).ConfigureAwait(false);

            var current = calls[0];
            var previous = calls[1];

            // Only the current call's Success decides between showing data and the error toast.
            if (current.Success)
            {
                await MainThread.InvokeOnMainThreadAsync(() =>
                {
                    Data = new GoalkeeperStatistics(start, end, current.Result, previous.Result);
                    OnPropertyChanged(nameof(Data));
                });
            }
            else
            {
                await AppDialogService.ShowToastError(_loc["LoadDataErrorMessage"]);
            }
        }
        catch (Exception ex)
        {
            // Any failure, including the timeout cancelling the requests, is reported and shown as
            // the same load error.
            AnalyticsService.Instance.TrackException(ex);
            await AppDialogService.ShowToastError(_loc["LoadDataErrorMessage"]);
        }
    }

    public async Task LoadInitialData()
    {
        // Setting WEEK fires the time frame handler, so a load starts before the field types
        // arrive.
        SelectedTimeFrameIndex = WEEK;

        ApiResultNew<ICollection<FieldTypeModel>> ftCall;

        try
        {
            ftCall = await _apiServices.GetAllFieldTypesAsync(false);
        }
        catch (JsonException ex)
        {
            // A JSON error clears the "FieldTypesCache" entry, then the call is repeated once with
            // true; a second failure shows an error dialog and stops.
            Barrel.Current.Empty("FieldTypesCache");

            SentrySdk.CaptureException(ex);

            try
            {
                ftCall = await _apiServices.GetAllFieldTypesAsync(true);
            }
            catch (Exception ex2)
            {
                SentrySdk.CaptureException(ex2);
                await AppDialogService.ShowErrorAsync(_loc["FieldTypeLoadErrorTitle"], "");
                return;
            }
        }
        catch (Exception ex)
        {
            SentrySdk.CaptureException(ex);
            await AppDialogService.ShowErrorAsync(_loc["FieldTypeLoadErrorTitle"], "");
            return;
        }

        if (ftCall is not null && ftCall.Success && ftCall.Result is not null)
        {
            var fieldTypes = ftCall.Result;

            // The list is updated on the main thread; the BeginInvoke path is not awaited, so the
            // method may return before the types are added.
            if (MainThread.IsMainThread)
            {
                FieldTypesList.AddRange(fieldTypes, NotifyCollectionChangedAction.Add);
            }
            else
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    FieldTypesList.AddRange(fieldTypes, NotifyCollectionChangedAction.Add);
                });
            }
        }
        else
        {
            await AppDialogService.ShowToastError(_loc["FieldTypeLoadErrorMessage"]);
        }

        return;
    }

    private async Task DaySelected()
    {
        // A single tap selects one day, so the end defaults to the start.
        SelectedEndDate ??= SelectedStartDate;

        LastSelectedPeriodEndDate = SelectedEndDate;
        LastSelectedPeriodStartDate = SelectedStartDate;

        await LoadData();

        // Selection is cleared only after LoadData, so the drawer handler still sees both dates
        // when LoadData closes the drawer.
        SelectedEndDate = null;
        SelectedStartDate = null;
        MyCalendar.RangeSelectionStart = null;
        MyCalendar.RangeSelectionEnd = null;
        MyCalendar.SelectedDates.Clear();
    }

    /// <summary>
    /// Wraps January back to December and, below, December to January, keeping Month within 1 to
    /// 12.
    /// </summary>
    private void PrevMonth() => Month = Month == 1 ? 12 : Month - 1;

    private void NextMonth() => Month = Month == 12 ? 1 : Month + 1;

    private void ShowCalendar() => IsShowingCalendarDrawer = true;

    private void LoadDataExecute()
    {
        ExecuteOnPropertyChanged(nameof(SelectedTimeFrameIndex), () =>
        {
            // PERIOD does not load here; a custom range loads only through DaySelected once dates
            // are picked.
            if (SelectedTimeFrameIndex is null or NONE or PERIOD)
                return;

            LastSelectedTimeFrameIndex = SelectedTimeFrameIndex.Value;
            // The load is started without awaiting, so the handler returns immediately.
            _ = LoadData().ConfigureAwait(false);
        });

        ExecuteOnPropertyChanged(nameof(SelectedFieldType), async () =>
        {
            // Field type and compare changes reload only after a time frame is chosen, including
            // PERIOD with its last stored dates.
            if (SelectedTimeFrameIndex != NONE)
            {
                await LoadData();
            }
        });

        ExecuteOnPropertyChanged(nameof(ShouldCompare), async () =>
        {
            if (SelectedTimeFrameIndex != NONE)
            {
                await LoadData();
            }
        });

        ExecuteOnPropertyChanged(nameof(IsShowingCalendarDrawer), () =>
        {
            // Runs only when the drawer closes without both dates chosen, and reverts to the last
            // week, month or year frame.
            if (IsShowingCalendarDrawer)
                return;

            if (SelectedStartDate.HasValue && SelectedEndDate.HasValue)
                return;

            //avoid trigger the ListenToPropertyChanges
            ListenToPropertyChanges = false;
            SelectedTimeFrameIndex = LastSelectedTimeFrameIndex;
            ListenToPropertyChanges = true;
        });
    }
}
