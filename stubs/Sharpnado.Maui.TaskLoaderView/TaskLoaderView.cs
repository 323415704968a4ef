// Stand-in for the Sharpnado.Maui.TaskLoaderView package, which this machine cannot get: only the members the
// app calls. The view shows LoadingView, ErrorView, EmptyView or ResultView as its notifier's states say.
using System.ComponentModel;

namespace Sharpnado.TaskLoaderView;

public class TaskLoaderView : ContentView
{
    public static readonly BindableProperty TaskLoaderNotifierProperty = BindableProperty.Create(nameof(TaskLoaderNotifier), typeof(ITaskLoaderNotifier), typeof(TaskLoaderView),
        propertyChanged: (b, o, n) => ((TaskLoaderView)b).OnNotifierChanged((ITaskLoaderNotifier?)o, (ITaskLoaderNotifier?)n));

    public ITaskLoaderNotifier? TaskLoaderNotifier { get => (ITaskLoaderNotifier?)GetValue(TaskLoaderNotifierProperty); set => SetValue(TaskLoaderNotifierProperty, value); }
    public View? LoadingView { get; set; }
    public View? ErrorView { get; set; }
    public View? EmptyView { get; set; }
    public View? ResultView { get; set; }
    /// <summary>
    /// RetryButtonText is only stored, and no retry button is built from it; the library's default
    /// error view shows a retry button with this text.
    /// </summary>
    public string? RetryButtonText { get; set; }

    void OnNotifierChanged(ITaskLoaderNotifier? oldNotifier, ITaskLoaderNotifier? newNotifier)
    {
        if (oldNotifier is not null) oldNotifier.PropertyChanged -= OnStateChanged;
        if (newNotifier is not null) newNotifier.PropertyChanged += OnStateChanged;
        OnStateChanged(newNotifier, new PropertyChangedEventArgs(null));
    }

    void OnStateChanged(object? sender, PropertyChangedEventArgs e)
    {
        var n = TaskLoaderNotifier;
        Content = n is null ? null
            : n.ShowLoader ? LoadingView
            : n.ShowError ? ErrorView
            : n.ShowEmptyState ? EmptyView
            : n.ShowResult ? ResultView
            : null;
    }
}

/// <summary>Creates its view (of type TView) when LoadView is called.</summary>
public class DelayedView<TView> : ContentView where TView : View, new()
{
    public static readonly BindableProperty AccentColorProperty = BindableProperty.Create(nameof(AccentColor), typeof(Color), typeof(DelayedView<TView>));

    public Color? AccentColor { get => (Color?)GetValue(AccentColorProperty); set => SetValue(AccentColorProperty, value); }
    public bool UseActivityIndicator { get; set; }
    public new bool IsLoaded { get; private set; }

    public void LoadView()
    {
        Content = new TView();
        IsLoaded = true;
    }
}
