// Stand-in for CommunityToolkit.Maui's toasts and snackbars (only the members the app calls). With no screen,
// Show() records the alert in Toast.Shown / Snackbar.Shown, where a host can print it (and run a snackbar's action).
using CommunityToolkit.Maui.Core;

namespace CommunityToolkit.Maui.Alerts;

public class Toast
{
    public static readonly List<Toast> Shown = new();

    public string Text { get; private init; } = "";
    public ToastDuration Duration { get; private init; }
    public double TextSize { get; private init; }

    public static Toast Make(string message, ToastDuration duration = ToastDuration.Short, double textSize = 14)
        => new() { Text = message, Duration = duration, TextSize = textSize };

    public Task Show(CancellationToken token = default)
    {
        lock (Shown) Shown.Add(this);
        return Task.CompletedTask;
    }
}

public class Snackbar
{
    public static readonly List<Snackbar> Shown = new();

    public string Text { get; private init; } = "";
    public Action? Action { get; private init; }
    public string ActionButtonText { get; private init; } = "OK";
    public TimeSpan Duration { get; private init; }
    public SnackbarOptions? VisualOptions { get; private init; }

    public static Snackbar Make(string message, Action? action = null, string actionButtonText = "OK",
        TimeSpan? duration = null, SnackbarOptions? visualOptions = null)
        => new()
        {
            Text = message, Action = action, ActionButtonText = actionButtonText,
            Duration = duration ?? TimeSpan.FromSeconds(3), VisualOptions = visualOptions
        };

    public Task Show(CancellationToken token = default)
    {
        lock (Shown) Shown.Add(this);
        return Task.CompletedTask;
    }
}
