/*
 * Shows a live days, hours and minutes countdown to a bindable target instant. Setting TargetUtc,
 * gaining a parent or gaining a handler restarts a one-second dispatcher timer, and each tick
 * recomputes the Days, Hours and Minutes strings, whose change notifications feed bindings. A null
 * target shows zeros; a reached target stops the timer and raises Completed.
 */
namespace TordeVo.CollectionsView;

public partial class CountdownView : ContentView
{
    public static readonly BindableProperty TargetUtcProperty =
        BindableProperty.Create(nameof(TargetUtc), typeof(DateTimeOffset?), typeof(CountdownView),
            propertyChanged: OnTargetChanged);

    /// <summary>
    /// Null whenever no countdown is running; only TryStart and Stop assign it.
    /// </summary>
    private IDispatcherTimer? _timer;
    private string _days = "0";
    private string _hours = "0";
    private string _minutes = "00";

    public CountdownView()
    {
        InitializeComponent();
    }

    public DateTimeOffset? TargetUtc
    {
        get => (DateTimeOffset?)GetValue(TargetUtcProperty);
        set => SetValue(TargetUtcProperty, value);
    }

    public string Days { get => _days; private set { _days = value; OnPropertyChanged(); } }
    public string Hours { get => _hours; private set { _hours = value; OnPropertyChanged(); } }
    public string Minutes { get => _minutes; private set { _minutes = value; OnPropertyChanged(); } }

    public event EventHandler? Completed;

    protected override void OnParentSet()
    {
        base.OnParentSet();
        // Leaving the visual tree stops ticking so a view that is no longer shown does not keep
        // updating.
        if (Parent is null)
            Stop();
        else
            TryStart();
    }

    protected override void OnHandlerChanged()
    {
        base.OnHandlerChanged();
        if (Handler is null)
            Stop();
        else
            TryStart();
    }

    private static void OnTargetChanged(BindableObject bindable, object? oldValue, object? newValue)
    {
        var countdown = (CountdownView)bindable;
        // Updating as the timer starts shows the new values right away instead of a second
        // later; a target already reached stops that timer and raises Completed once.
        countdown.TryStart();
        countdown.UpdateNow();
    }

    private void TryStart()
    {
        // Stopping first keeps a restart from leaving an earlier timer running alongside the new
        // one.
        Stop();
        if (TargetUtc is null)
            return;

        _timer = Dispatcher.CreateTimer();
        _timer.Interval = TimeSpan.FromSeconds(1);
        _timer.IsRepeating = true;
        _timer.Tick += (_, _) => UpdateNow();
        _timer.Start();
    }

    private void Stop()
    {
        if (_timer is null) return;
        _timer.Stop();
        _timer.Tick -= (_, _) => UpdateNow();
        _timer = null;
    }

    private void UpdateNow()
    {
        if (TargetUtc is null)
        {
            SetZeros();
            return;
        }

        var target = TargetUtc.Value.ToLocalTime();
        var now = DateTimeOffset.Now;
        // Subtracting DateTimeOffset values compares instants, so the local-time conversion above
        // does not change the result.
        var remaining = target - now;

        // A zero or negative difference means the target is now or already past.
        if (remaining <= TimeSpan.Zero)
        {
            SetZeros();
            Stop();
            Completed?.Invoke(this, EventArgs.Empty);
            return;
        }

        // The cast truncates to whole days. For example, 2 days 5 h 7 min 30 s gives "2", "5" and
        // "07", and the seconds are dropped. Hours stays within 0 to 23 and Minutes within 0 to 59
        // because both are what remains after the whole days.
        var days = (int)remaining.TotalDays;
        var hrs = remaining.Hours;
        var min = remaining.Minutes;

        Days = days.ToString();
        Hours = hrs.ToString("0");
        Minutes = min.ToString("00");
    }

    private void SetZeros()
    {
        Days = "0";
        Hours = "0";
        Minutes = "00";
    }
}
