// Part of the PhoneHost stand-in: the phone's UI thread, as Android's main looper: one thread that
// runs what is posted to it, in order. The app, the user's actions and the screen's reading run there.
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;

namespace PhoneHost;

public sealed class UiThread : SynchronizationContext
{
    private static readonly UiThread Main = new();
    private readonly BlockingCollection<(SendOrPostCallback Callback, object? State)> _queue = new();
    private readonly Thread _thread;

    private UiThread()
    {
        _thread = new Thread(() =>
        {
            SetSynchronizationContext(this);
            foreach (var (callback, state) in _queue.GetConsumingEnumerable())
                callback(state);
        }) { IsBackground = true, Name = "main" };
        _thread.Start();
    }

    public static bool IsCurrent => Thread.CurrentThread == Main._thread;

    public static void Post(Action action) => Main.Post(_ => action(), null);

    /// <summary>Runs the function on the UI thread and hands back its result.</summary>
    public static Task<T> Run<T>(Func<T> function)
    {
        var result = new TaskCompletionSource<T>();
        Post(() =>
        {
            try { result.SetResult(function()); }
            catch (Exception e) { result.SetException(e); }
        });
        return result.Task;
    }

    public override void Post(SendOrPostCallback d, object? state) => _queue.Add((d, state));

    public override void Send(SendOrPostCallback d, object? state)
    {
        if (IsCurrent) d(state);
        else Run(() => { d(state); return true; }).Wait();
    }

    public override SynchronizationContext CreateCopy() => this;

    /// <summary>await UiThread.Enter(): what follows runs on the UI thread.</summary>
    public static Awaiter Enter() => default;

    public readonly struct Awaiter : INotifyCompletion
    {
        public Awaiter GetAwaiter() => this;
        public bool IsCompleted => IsCurrent;
        public void OnCompleted(Action continuation) => Post(continuation);
        public void GetResult() { }
    }
}
