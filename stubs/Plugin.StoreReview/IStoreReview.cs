// Stand-in for the Plugin.StoreReview package, which this machine cannot get: only the members the
// app calls.
namespace Plugin.StoreReview.Abstractions;

public interface IStoreReview
{
    Task RequestReview(bool testMode);
    void OpenStoreListing(string appId);
}
