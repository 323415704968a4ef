// Stand-in for the Sharpnado.Maui.TaskLoaderView package, which this machine cannot get: only the members the
// app calls. TaskLoaderNotifier runs the loading task and exposes its states; TaskLoaderView shows the view that
// matches them.
using System.Collections;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;

[assembly: XmlnsDefinition("http://sharpnado.com", "Sharpnado.TaskLoaderView")]

namespace Sharpnado.TaskLoaderView;

public static class Initializer
{
    public static bool LoggerEnabled { get; private set; }

    /// <summary>
    /// debugLogEnable is ignored and LoggerEnabled is only kept, so nothing is logged; the
    /// library's Initialize turns its logging on by these flags.
    /// </summary>
    public static void Initialize(bool loggerEnable, bool debugLogEnable) => LoggerEnabled = loggerEnable;
}

public interface ITaskLoaderNotifier : INotifyPropertyChanged
{
    bool ShowLoader { get; }
    bool ShowResult { get; }
    bool ShowError { get; }
    bool ShowEmptyState { get; }
}

public class TaskLoaderNotifier<TData> : ITaskLoaderNotifier
{
    Func<bool, Task<TData>>? _source;
    TData? _result;
    Exception? _error;
    bool _showLoader, _showResult, _showError, _showEmptyState, _isCompleted, _isSuccessfullyCompleted;

    public TaskLoaderNotifier()
    {
        ReloadCommand = new Command(() => _ = LoadAsync(false));
        RefreshCommand = new Command(() => _ = LoadAsync(true));
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    public ICommand ReloadCommand { get; }
    public ICommand RefreshCommand { get; }
    public TData? Result { get => _result; private set => Set(ref _result, value); }
    public Exception? Error { get => _error; private set => Set(ref _error, value); }
    public bool ShowLoader { get => _showLoader; private set => Set(ref _showLoader, value); }
    public bool ShowResult { get => _showResult; private set => Set(ref _showResult, value); }
    public bool ShowError { get => _showError; private set => Set(ref _showError, value); }
    public bool ShowEmptyState { get => _showEmptyState; private set => Set(ref _showEmptyState, value); }
    public bool IsCompleted { get => _isCompleted; private set => Set(ref _isCompleted, value); }
    public bool IsSuccessfullyCompleted { get => _isSuccessfullyCompleted; private set => Set(ref _isSuccessfullyCompleted, value); }

    /// <summary>Runs the task (its argument tells whether this is a refresh) and sets the states from its outcome.</summary>
    public void Load(Func<bool, Task<TData>> loadingTaskSource)
    {
        _source = loadingTaskSource;
        _ = LoadAsync(false);
    }

    async Task LoadAsync(bool isRefreshing)
    {
        if (_source is null)
            return;
        IsCompleted = IsSuccessfullyCompleted = ShowResult = ShowError = ShowEmptyState = false;
        Error = null;
        ShowLoader = true;
        try
        {
            Result = await _source(isRefreshing);
            ShowLoader = false;
            var empty = Result is null || Result is ICollection { Count: 0 } || Result is IEnumerable e && !e.Cast<object>().Any();
            ShowEmptyState = empty;
            ShowResult = !empty;
            IsSuccessfullyCompleted = true;
        }
        catch (Exception e)
        {
            ShowLoader = false;
            Error = e;
            ShowError = true;
        }
        IsCompleted = true;
    }

    protected void Set<T>(ref T field, T value, [CallerMemberName] string? name = null)
    {
        if (EqualityComparer<T>.Default.Equals(field, value))
            return;
        field = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
