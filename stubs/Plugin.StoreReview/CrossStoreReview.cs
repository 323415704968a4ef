// Stand-in for the Plugin.StoreReview package, which this machine cannot get: only the members the
// app calls. There is no app store here: IsSupported is false, and the requests that still come in
// are recorded (Requests) for a host to read.
using Plugin.StoreReview.Abstractions;

namespace Plugin.StoreReview;

public static class CrossStoreReview
{
    public static bool IsSupported => false;

    public static IStoreReview Current { get; } = new StoreReviewImplementation();
}

public class StoreReviewImplementation : IStoreReview
{
    readonly List<string> _requests = [];

    public IReadOnlyList<string> Requests { get { lock (_requests) return _requests.ToList(); } }

    public Task RequestReview(bool testMode)
    {
        lock (_requests) _requests.Add($"review (testMode: {testMode})");
        return Task.CompletedTask;
    }

    public void OpenStoreListing(string appId)
    {
        lock (_requests) _requests.Add($"store listing {appId}");
    }
}
