/*
 * Backs a page where the user picks a date up to 30 days ahead, a start time on a 15-minute grid
 * and a duration from a fixed list, then returns them to the previous page. Initialize builds the
 * time and duration lists and copies in any DateTimeParameters the caller passed. The date and
 * time setters reject a combination that is already in the past, showing an error toast and
 * clearing the time. Handlers registered in the constructor open the next section as each value is
 * chosen, moving from date to time to duration. Confirm writes the choices back into the incoming
 * DateTimeParameters object, and CanGoBack asks for confirmation when anything has changed.
 */
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui;
using Microsoft.Maui.Graphics;
using Mopups.Services;
using TordeVo.Common.Extensions;
using DryIoc;
using TordeVo.Controls;
using TordeVo.Extensions;
using TordeVo.Interfaces;
using Prism.Common;
using TordeVo.Services.ApiConnection;
using LocalizationResourceManager.Maui;
using Prism.Navigation;
using Microsoft.Maui.Adapters;
using TordeVo.Services;
using TordeVo.Resources.Languages;

namespace TordeVo.ViewModels.Convocation;

public partial class ConvocationDateTimePageViewModel : ViewModelBase, ICanGoBack
{
    /// <summary>
    /// Resolves localized strings by resource key each time one is needed; only the month names are
    /// read once, in the constructor.
    /// </summary>
    private readonly ILocalizationResourceManager _loc;
    private readonly Dictionary<int, string> _monthNames;

    DateTime? _selectedDate;
    public DateTime? SelectedDate
    {
        get => _selectedDate;
        set
        {
            // The DateTime converts implicitly to DateTimeOffset so it can be passed to
            // GetDateTime.
            DateTimeOffset? date = value;
            // Example: if 10:00 is selected and the user switches the date to today at 14:00,
            // today at 10:00 is in the past, so the time is cleared.
            if (date.HasValue && SelectedTime is not null && GetDateTime(date.Value, SelectedTime) < DateTime.Now)
            {
                AppDialogService.ShowToastError(string.Format(_loc[nameof(AppResources.InvalidTimeForCurrentDateFormat)], date.Value.ToString("dd/MM")), 3);
                // This goes through the SelectedTime setter, whose own past check is skipped for
                // null, so only this toast is shown.
                SelectedTime = null;
            }
            // The date is stored only after the time check. Dependent properties are raised
            // manually because this setter is hand-written.
            SetProperty(ref _selectedDate, value);
            OnPropertyChanged(nameof(SelectedDateText));
            OnPropertyChanged(nameof(HasAllValues));
        }
    }

    /// <summary>
    /// Month must be between 1 and 12; any other value throws KeyNotFoundException.
    /// </summary>
    public string MonthName => _monthNames[Month];

    /// <summary>
    /// Only the date and a non-blank time are required; the duration is not checked here, although
    /// its setter raises this notification.
    /// </summary>
    public bool HasAllValues => SelectedDate.HasValue
                && !string.IsNullOrWhiteSpace(SelectedTime);

    /// <summary>
    /// The escaped \d\e emits the literal text "de" between the day number and the month name;
    /// "..." is the placeholder when no date is set.
    /// </summary>
    public string SelectedDateText => SelectedDate.HasValue ? SelectedDate.Value.ToString("dddd, dd \\d\\e MMMM").ToUpperFirstLetter() : "...";

    public string SelectedTimeText => string.IsNullOrWhiteSpace(SelectedTime) ? "..." : SelectedTime;

    [ObservableProperty]
    DateTimeParameters _selectedDateTimeParameters;

    [ObservableProperty]
    CollectionView _timesListView;

    [ObservableProperty]
    DateTime _minimumDate;

    [ObservableProperty]
    DateTime _maximumDate;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(MonthName))]
    int _month;

    [ObservableProperty]
    bool _isShowingDate;

    [ObservableProperty]
    bool _isShowingTime;

    [ObservableProperty]
    bool isShowingDuration;

    [ObservableProperty]
    List<string> _timesList;

    [ObservableProperty]
    VirtualListViewAdapter<string>? _timesListAdapter;

    /// <summary>
    /// Holds the toast opened by the SelectedTime setter, so the next assignment can dismiss it
    /// through Dispose.
    /// </summary>
    [ObservableProperty]
    IDisposable _toastInvalidTime;

    string _selectedTime;
    public string SelectedTime
    {
        get => _selectedTime;
        set
        {
            string tmpValue = value;
            // Every assignment, including null, first closes any earlier invalid-time toast.
            ToastInvalidTime?.Dispose();
            if (tmpValue is not null && SelectedDate is not null)
            {
                DateTime dateTime = GetDateTime(SelectedDate.Value, tmpValue);
                if (dateTime < DateTime.Now)
                {
                    ToastInvalidTime = AppDialogService.ShowToastError(string.Format(_loc[nameof(AppResources.InvalidTimeForCurrentDateFormat)], SelectedDate?.ToString("dd/MM")), 3);
                    // The past time is replaced by null and the time section is reopened so the
                    // user can pick again.
                    tmpValue = null;
                    ShowTime();
                }
            }
            SetProperty(ref _selectedTime, tmpValue);
            OnPropertyChanged(nameof(SelectedTimeText));
            OnPropertyChanged(nameof(HasAllValues));
        }
    }

    [ObservableProperty]
    string _selectedDurationText;

    ConvocationDurationModel _selectedDuration;
    public ConvocationDurationModel SelectedDuration
    {
        get => _selectedDuration;
        set
        {
            SetProperty(ref _selectedDuration, value);
            // Keeps the displayed text in step with the duration, using "..." when it is null.
            SelectedDurationText = _selectedDuration is not null ? _selectedDuration.DurationText : "...";
            OnPropertyChanged(nameof(HasAllValues));
        }
    }

    [ObservableProperty]
    AppObservableCollection<ConvocationDurationModel> _durationList;

    [ObservableProperty]
    bool _isCalendarVisible;

    public IAsyncRelayCommand ConfirmCommand { get; private set; }

    public IRelayCommand<object> DaySelectedCommand { get; private set; }

    public ConvocationDateTimePageViewModel(INavigationService navigationService,
        ILocalizationResourceManager loc)
        : base(navigationService)
    {
        _loc = loc;
        // Maps month numbers 1 to 12 to localized names, read once at construction.
        _monthNames = new Dictionary<int, string>
        {
            {1, _loc[nameof(AppResources.MonthJanuary)  ]},
            {2, _loc[nameof(AppResources.MonthFebruary) ]},
            {3, _loc[nameof(AppResources.MonthMarch)    ]},
            {4, _loc[nameof(AppResources.MonthApril)    ]},
            {5, _loc[nameof(AppResources.MonthMay)      ]},
            {6, _loc[nameof(AppResources.MonthJune)     ]},
            {7, _loc[nameof(AppResources.MonthJuly)     ]},
            {8, _loc[nameof(AppResources.MonthAugust)   ]},
            {9, _loc[nameof(AppResources.MonthSeptember)]},
            {10, _loc[nameof(AppResources.MonthOctober)  ]},
            {11, _loc[nameof(AppResources.MonthNovember) ]},
            {12, _loc[nameof(AppResources.MonthDecember) ]},
        };

        Month = DateTime.Today.Month;

        MinimumDate = DateTime.Today;
        // Dates run from today through today plus 30 days, 31 selectable days in all.
        MaximumDate = MinimumDate.AddDays(30);

        DurationList = new();

        // The section-flow handlers are registered here, before Initialize assigns any values.
        SelectedDateAndTimeEventeExecute();

        // Confirm can run only while the base CanExecute flag is true.
        ConfirmCommand = new AsyncRelayCommand(Confirm, () => CanExecute);
        DaySelectedCommand = new RelayCommand<object>(DaySelected);
    }

    public override void Initialize(INavigationParameters parameters)
    {
        // A fixed day serves only to step clock times. 00:00 to 23:45 in 15-minute steps gives 96
        // "HH:mm" strings.
        List<string> times = [];
        for (var dateTime = new DateTime(2020, 01, 01); 
            dateTime <= new DateTime(2020, 01, 01, 23, 45, 00);
            dateTime = dateTime.AddMinutes(15))
        {
            times.Add(dateTime.ToString("HH:mm"));
        }

        // Offers five durations, from 60 to 120 minutes in 15-minute steps.
        DurationList.AddRange(
            new ConvocationDurationModel[] {
                new ConvocationDurationModel { DurationInMinutes = 60 },
                new ConvocationDurationModel { DurationInMinutes = 75 },
                new ConvocationDurationModel { DurationInMinutes = 90 },
                new ConvocationDurationModel { DurationInMinutes = 105 },
                new ConvocationDurationModel { DurationInMinutes = 120 }
            });

        TimesList = times;

        // The adapter wraps the same list instance. Both notifications are raised explicitly after
        // assignment.
        TimesListAdapter = new VirtualListViewAdapter<string>(TimesList);
        OnPropertyChanged(nameof(TimesList));
        OnPropertyChanged(nameof(TimesListAdapter));
        
        if (parameters.ContainsKey(nameof(DateTimeParameters)))
        {
            DateTimeParameters dateTimeParameters = parameters.GetValue<DateTimeParameters>(nameof(DateTimeParameters));
            SelectedDateTimeParameters = dateTimeParameters; 
            // The date is set before the time so the time setter checks the incoming time against
            // the incoming date.
            SelectedDate = SelectedDateTimeParameters.SelectedDate;
            // Only a value found in TimesList is kept, so a time off the 15-minute grid becomes
            // null.
            SelectedTime = TimesList.FirstOrDefault(x => x.Equals(_selectedDateTimeParameters.SelectedTime));
            if (SelectedDateTimeParameters.SelectedDuration is not null)
            {
                // Matching by minutes selects the instance held in DurationList rather than the
                // incoming object.
                SelectedDuration = DurationList.FirstOrDefault(x => x.DurationInMinutes == _selectedDateTimeParameters.SelectedDuration.DurationInMinutes);
            }
            else
            {
                SelectedDuration = null;
            }
        }
        
        base.Initialize(parameters);
    }

    public override void OnNavigatedTo(INavigationParameters parameters)
    {
        // This runs only on forward navigation to the page. The date section opens automatically
        // when no date came in.
        if (parameters.GetNavigationMode() == NavigationMode.New)
        {
            ListenToPropertyChanges = true;
            if (!SelectedDate.HasValue)
            {
                ShowDate();
            }
        }

        base.OnNavigatedTo(parameters);
    }

    private void OnDateExpanderChanged()
    {
        // The calendar is switched on the first time the date section opens; nothing in this class
        // sets it back to false.
        if (IsShowingDate && !IsCalendarVisible)
        {
            IsCalendarVisible = true;
        }
    }

    private void DaySelected(object obj)
    {
        // The command parameter must be a boxed DateTime, or the cast throws.
        SelectedDate = (DateTime)obj;
    }
    
    static DateTime GetDateTime(DateTimeOffset date, string time)
    {
        // Joins the date part with an "HH:mm" time and parses it as local time. For example,
        // "09:15" yields that day at 09:15. The date is formatted and parsed with the same
        // culture, so the separator round-trips.
        string tmpTime = $"{date:dd/MM/yyyy} {time}";
        return  DateTime.ParseExact(tmpTime, "dd/MM/yyyy HH:mm", null, System.Globalization.DateTimeStyles.AssumeLocal);
    }

    private async Task Confirm()
    {
        // Disables the command before navigating away.
        CanExecute = false;

        // Any difference from the incoming date, time or duration (durations compared by minutes,
        // with null on either side counting) flags the price for recalculation.
        bool shouldRecalculatePrice = SelectedDateTimeParameters.SelectedDate != SelectedDate
                || SelectedDateTimeParameters.SelectedTime != SelectedTime
                || SelectedDateTimeParameters.SelectedDuration?.DurationInMinutes != SelectedDuration?.DurationInMinutes;

        // The incoming parameters object is overwritten in place and then passed back to the
        // previous page.
        SelectedDateTimeParameters.SelectedDateTime = GetDateTime(SelectedDate.GetValueOrDefault(), SelectedTime);
        SelectedDateTimeParameters.SelectedDate = SelectedDate;
        SelectedDateTimeParameters.SelectedTime = SelectedTime;
        SelectedDateTimeParameters.SelectedDuration = SelectedDuration;
        SelectedDateTimeParameters.ShouldRecalculatePrice = shouldRecalculatePrice;

        await NavigationService.GoBackAsync(DateTimeParameters.CreateNavigationParameters(SelectedDateTimeParameters));
    }

    private void ShowDate()
    {
        IsShowingDate = true;
        OnDateExpanderChanged();
    }

    private void ShowTime()
    {
        IsShowingTime = true;
    }

    public void ScrollToCurrentTime(int delay, bool animate)
    {
        // With no time selected, 20:00 is used, which is index 80 in the 15-minute list.
        ScrollToTime(string.IsNullOrWhiteSpace(SelectedTime) ? "20:00" : SelectedTime, delay, animate);
    }

    private void ScrollToTime(string time, int delay, bool animate)
    {
        // Requires the list view to be assigned from outside and the times to be built by
        // Initialize.
        if (TimesListView is null || TimesList.Count == 0)
        {
            return;
        }

        var idx = TimesList.IndexOf(time);
        if (idx > -1)
        {
            // Scrolls on the UI thread after the optional delay, centring the entry. The returned
            // task is not awaited.
            MainThread.InvokeOnMainThreadAsync(async () =>
            {
                if (delay > 0)
                    await Task.Delay(delay);

                TimesListView?.ScrollTo(idx, position: ScrollToPosition.Center, animate: animate);
            });
        }
    }
    
    public async Task<bool> CanGoBack()
    {
        // Compares the current choices with the incoming ones in the same way as Confirm.
        var hasValues = SelectedDateTimeParameters.SelectedTime != SelectedTime
            || SelectedDateTimeParameters.SelectedDuration?.DurationInMinutes != SelectedDuration?.DurationInMinutes
            || SelectedDateTimeParameters.SelectedDate != SelectedDate;

        if (hasValues)
        {
            // The question embeds the localized confirm button name. Only an explicit Yes allows
            // leaving; unchanged values leave at once.
            var popupResult = await AppDialogService.ConfirmAsync(
               string.Format(_loc[nameof(AppResources.ConfirmChangesTapButtonQuestionFormat)], _loc[nameof(AppResources.ConfirmGenericButtonText)].ToString().ToHtmlButtonName()));

            return popupResult.Result == PopupResult.Yes;
        }

        return true;
    }

    private void SelectedDateAndTimeEventeExecute()
    {
        ExecuteOnPropertyChanged(nameof(SelectedDate), () =>
        {
            // Once a date is chosen, the date section closes and the time section opens if no time
            // is set yet.
            if (SelectedDate.HasValue)
            {
                IsShowingDate = false;
                OnDateExpanderChanged();
                if (string.IsNullOrWhiteSpace(SelectedTime))
                {
                    IsShowingTime = true;
                }
            }
        });

        ExecuteOnPropertyChanged(nameof(SelectedTime), () =>
        {
            // A cleared time leaves the sections as they are. A chosen time closes the time
            // section and opens duration if none is set.
            if (SelectedTime is null)
            {
                return;
            }
            IsShowingTime = false;
            if (SelectedDuration is null)
            {
                IsShowingDuration = true;
            }
        });

        ExecuteOnPropertyChanged(nameof(SelectedDuration), () =>
        {
            // Any duration change, including null, closes the duration section.
            IsShowingDuration = false;
        });

        ExecuteOnPropertyChanged(nameof(IsShowingDate), OnDateExpanderChanged);
    }
}
