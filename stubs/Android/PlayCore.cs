// Stand-in for the Xamarin.Google.Android.Play.Core bindings (in-app updates), which this machine cannot have: only
// the members the app calls. There is no store here, so the store always answers that no update is available.
using Android.App;
using Android.Content;
using Xamarin.Google.Android.Play.Core.Install.Model;
using Xamarin.Google.Android.Play.Core.Tasks;

namespace Xamarin.Google.Android.Play.Core.Install.Model
{
    public static class AppUpdateType
    {
        public const int Flexible = 0;
        public const int Immediate = 1;
    }

    public static class UpdateAvailability
    {
        public const int Unknown = 0;
        public const int UpdateNotAvailable = 1;
        public const int UpdateAvailable = 2;
    }
}

namespace Xamarin.Google.Android.Play.Core.Tasks
{
    public interface IOnCompleteListener
    {
        void OnComplete(Task task);
    }

    public interface IOnSuccessListener
    {
        void OnSuccess(Java.Lang.Object result);
    }

    // A task that is already complete: listeners run as they are added.
    public sealed class Task(Java.Lang.Object? result, System.Exception? error) : Java.Lang.Object
    {
        public bool IsSuccessful => error == null;

        public Java.Lang.Object? GetResult(Java.Lang.Class exceptionType) => error == null ? result : throw error;

        public Task AddOnCompleteListener(IOnCompleteListener listener)
        {
            listener.OnComplete(this);
            return this;
        }

        public Task AddOnSuccessListener(IOnSuccessListener listener)
        {
            if (error == null) listener.OnSuccess(result!);
            return this;
        }
    }
}

namespace Xamarin.Google.Android.Play.Core.AppUpdate
{
    public sealed class AppUpdateInfo : Java.Lang.Object
    {
        public int AvailableVersionCode() => 0;
        public int UpdateAvailability() => Install.Model.UpdateAvailability.UpdateNotAvailable;
        public bool IsUpdateTypeAllowed(int appUpdateType) => false;
    }

    public interface IAppUpdateManager
    {
        Task AppUpdateInfo { get; }
        bool StartUpdateFlowForResult(AppUpdateInfo appUpdateInfo, int appUpdateType, Activity activity, int requestCode);
        Task CompleteUpdate();
    }

    public static class AppUpdateManagerFactory
    {
        public static IAppUpdateManager Create(Context? context) => new NoStoreUpdateManager();

        sealed class NoStoreUpdateManager : IAppUpdateManager
        {
            public Task AppUpdateInfo => new(new AppUpdateInfo(), null);
            public bool StartUpdateFlowForResult(AppUpdateInfo appUpdateInfo, int appUpdateType, Activity activity, int requestCode) => false;
            public Task CompleteUpdate() => new(null, new System.InvalidOperationException("No update has been downloaded."));
        }
    }
}
