// Stand-in for the Plugin.Maui.Calendar package, which this machine cannot get: only the members the
// app calls. A calendar shows its header template and one button per day of Month/Year (days outside
// MinimumDate..MaximumDate disabled). Calendar: a tap sets SelectedDate and runs DayTappedCommand with
// the day. RangeSelectionCalendar: a first tap sets SelectedStartDate, the next sets SelectedEndDate, a
// tap after that starts again. The colour and display settings are kept only.
using System.Globalization;
using System.Windows.Input;

namespace Plugin.Maui.Calendar.Controls;

public class Calendar : ContentView
{
    protected static BindableProperty Property<T>(string name, T defaultValue, BindingMode mode = BindingMode.OneWay) =>
        BindableProperty.Create(name, typeof(T), typeof(Calendar), defaultValue, mode, propertyChanged: (b, _, _) => ((Calendar)b).Build());

    public static readonly BindableProperty MonthProperty = Property(nameof(Month), DateTime.Today.Month, BindingMode.TwoWay);
    public static readonly BindableProperty YearProperty = Property(nameof(Year), DateTime.Today.Year, BindingMode.TwoWay);
    public static readonly BindableProperty MinimumDateProperty = Property(nameof(MinimumDate), DateTime.MinValue);
    public static readonly BindableProperty MaximumDateProperty = Property(nameof(MaximumDate), DateTime.MaxValue);
    public static readonly BindableProperty DaysTitleColorProperty = Property<Color?>(nameof(DaysTitleColor), null);
    public static readonly BindableProperty DaysTitleWeekendColorProperty = Property<Color?>(nameof(DaysTitleWeekendColor), null);
    public static readonly BindableProperty DeselectedDayTextColorProperty = Property<Color?>(nameof(DeselectedDayTextColor), null);
    public static readonly BindableProperty DisabledDayColorProperty = Property<Color?>(nameof(DisabledDayColor), null);
    public static readonly BindableProperty MonthLabelColorProperty = Property<Color?>(nameof(MonthLabelColor), null);
    public static readonly BindableProperty SelectedDayTextColorProperty = Property<Color?>(nameof(SelectedDayTextColor), null);
    public static readonly BindableProperty TodayOutlineColorProperty = Property<Color?>(nameof(TodayOutlineColor), null);
    public static readonly BindableProperty DayTappedCommandProperty = BindableProperty.Create(nameof(DayTappedCommand), typeof(ICommand), typeof(Calendar));
    public static readonly BindableProperty SelectedDateProperty = Property<DateTime?>(nameof(SelectedDate), null, BindingMode.TwoWay);
    public static readonly BindableProperty TodayTextColorProperty = Property<Color?>(nameof(TodayTextColor), null);

    public int Month { get => (int)GetValue(MonthProperty); set => SetValue(MonthProperty, value); }
    public int Year { get => (int)GetValue(YearProperty); set => SetValue(YearProperty, value); }
    public DateTime MinimumDate { get => (DateTime)GetValue(MinimumDateProperty); set => SetValue(MinimumDateProperty, value); }
    public DateTime MaximumDate { get => (DateTime)GetValue(MaximumDateProperty); set => SetValue(MaximumDateProperty, value); }
    public Color? DaysTitleColor { get => (Color?)GetValue(DaysTitleColorProperty); set => SetValue(DaysTitleColorProperty, value); }
    public Color? DaysTitleWeekendColor { get => (Color?)GetValue(DaysTitleWeekendColorProperty); set => SetValue(DaysTitleWeekendColorProperty, value); }
    public Color? DeselectedDayTextColor { get => (Color?)GetValue(DeselectedDayTextColorProperty); set => SetValue(DeselectedDayTextColorProperty, value); }
    public Color? DisabledDayColor { get => (Color?)GetValue(DisabledDayColorProperty); set => SetValue(DisabledDayColorProperty, value); }
    public Color? MonthLabelColor { get => (Color?)GetValue(MonthLabelColorProperty); set => SetValue(MonthLabelColorProperty, value); }
    public Color? SelectedDayTextColor { get => (Color?)GetValue(SelectedDayTextColorProperty); set => SetValue(SelectedDayTextColorProperty, value); }
    public Color? TodayOutlineColor { get => (Color?)GetValue(TodayOutlineColorProperty); set => SetValue(TodayOutlineColorProperty, value); }
    public DateTime? SelectedDate { get => (DateTime?)GetValue(SelectedDateProperty); set => SetValue(SelectedDateProperty, value); }
    public Color? TodayTextColor { get => (Color?)GetValue(TodayTextColorProperty); set => SetValue(TodayTextColorProperty, value); }

    public ICommand? DayTappedCommand { get => (ICommand?)GetValue(DayTappedCommandProperty); set => SetValue(DayTappedCommandProperty, value); }
    public Color? TodayFillColor { get; set; }
    public bool AnimateCalendar { get; set; }
    public Color? ArrowsColor { get; set; }
    public bool CalendarSectionShown { get; set; }
    public bool FooterArrowVisible { get; set; }
    public bool FooterSectionVisible { get; set; }
    public Color? SelectedDateColor { get; set; }
    public string? SelectedDateTextFormat { get; set; }
    public Color? SelectedDayBackgroundColor { get; set; }
    public bool ShowYearPicker { get; set; }
    public bool SwipeToChangeMonthEnabled { get; set; }
    public bool SwipeUpToHideEnabled { get; set; }
    /// <summary>
    /// Here Culture only formats the day numbers. The library also takes its day and month names
    /// from it.
    /// </summary>
    public CultureInfo Culture { get; set; } = CultureInfo.CurrentCulture;

    DataTemplate? _headerSectionTemplate;
    public DataTemplate? HeaderSectionTemplate { get => _headerSectionTemplate; set { _headerSectionTemplate = value; Build(); } }

    public ICommand PrevLayoutUnitCommand { get; }
    public ICommand NextLayoutUnitCommand { get; }

    public Calendar()
    {
        PrevLayoutUnitCommand = new Command(() => MoveMonth(-1));
        NextLayoutUnitCommand = new Command(() => MoveMonth(1));
        Build();
    }

    /// <summary>Moves one month, not past the month of MinimumDate or MaximumDate.</summary>
    void MoveMonth(int months)
    {
        var target = new DateTime(Year, Month, 1).AddMonths(months);
        if (target < new DateTime(MinimumDate.Year, MinimumDate.Month, 1) || target > MaximumDate)
            return;
        Year = target.Year;
        Month = target.Month;
    }

    protected virtual bool IsSelected(DateTime day) => day == SelectedDate;

    protected virtual void Tap(DateTime day)
    {
        SelectedDate = day;
        if (DayTappedCommand?.CanExecute(day) == true)
            DayTappedCommand.Execute(day);
    }

    protected void Build()
    {
        if (PrevLayoutUnitCommand == null || Month is < 1 or > 12)
            return;
        // The days go into one wrapping flex row, from the 1st to the last day of the month, with
        // no row of weekday names and no blanks to place the 1st under its weekday. The library
        // instead lays the days out in week rows under day titles.
        var days = new FlexLayout { Wrap = Microsoft.Maui.Layouts.FlexWrap.Wrap };
        for (var day = new DateTime(Year, Month, 1); day.Month == Month; day = day.AddDays(1))
        {
            var date = day;
            var selected = IsSelected(date);
            var button = new Button
            {
                Text = date.Day.ToString(Culture),
                IsEnabled = date >= MinimumDate.Date && date <= MaximumDate,
                BackgroundColor = selected ? SelectedDayBackgroundColor : null,
                TextColor = selected ? SelectedDayTextColor : DeselectedDayTextColor,
            };
            button.Clicked += (_, _) => Tap(date);
            days.Children.Add(button);
        }
        var layout = new VerticalStackLayout();
        if (HeaderSectionTemplate?.CreateContent() is View header)
            layout.Children.Add(header);
        layout.Children.Add(days);
        Content = layout;
    }
}

public class RangeSelectionCalendar : Calendar
{
    public static readonly BindableProperty SelectedStartDateProperty = Property<DateTime?>(nameof(SelectedStartDate), null, BindingMode.TwoWay);
    public static readonly BindableProperty SelectedEndDateProperty = Property<DateTime?>(nameof(SelectedEndDate), null, BindingMode.TwoWay);

    public DateTime? SelectedStartDate { get => (DateTime?)GetValue(SelectedStartDateProperty); set => SetValue(SelectedStartDateProperty, value); }
    public DateTime? SelectedEndDate { get => (DateTime?)GetValue(SelectedEndDateProperty); set => SetValue(SelectedEndDateProperty, value); }

    protected override bool IsSelected(DateTime day) =>
        day == SelectedStartDate || day == SelectedEndDate || (day > SelectedStartDate && day < SelectedEndDate);

    protected override void Tap(DateTime day)
    {
        if (SelectedStartDate == null || SelectedEndDate != null)
            (SelectedStartDate, SelectedEndDate) = (day, null);
        else if (day < SelectedStartDate)
            (SelectedStartDate, SelectedEndDate) = (day, SelectedStartDate);
        else
            SelectedEndDate = day;
    }
}
