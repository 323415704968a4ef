// Stand-in for the Xamarin.Google.Android.Play.Core bindings (in-app updates), which this machine cannot have: only
// the members the app calls. There is no store here: the host says which version the store offers (none by
// default), and the update flows the app starts are recorded for it to show.
using System.Collections.Generic;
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
    public sealed class AppUpdateInfo(int availableVersionCode) : Java.Lang.Object
    {
        public int AvailableVersionCode() => availableVersionCode;

        public int UpdateAvailability() => availableVersionCode > 0
            ? Install.Model.UpdateAvailability.UpdateAvailable
            : Install.Model.UpdateAvailability.UpdateNotAvailable;

        // The store allows both flows for an update it offers.
        public bool IsUpdateTypeAllowed(int appUpdateType) => availableVersionCode > 0;
    }

    public interface IAppUpdateManager
    {
        Task AppUpdateInfo { get; }
        bool StartUpdateFlowForResult(AppUpdateInfo appUpdateInfo, int appUpdateType, Activity activity, int requestCode);
        Task CompleteUpdate();
    }

    public static class AppUpdateManagerFactory
    {
        // The version code of the update the store offers, set by the host; 0 is no update.
        public static int AvailableVersionCode { get; set; }

        // The update flows started (AppUpdateType), oldest first, for the host to show.
        public static List<int> StartedFlows { get; } = new();

        public static IAppUpdateManager Create(Context? context) => new StoreUpdateManager();

        sealed class StoreUpdateManager : IAppUpdateManager
        {
            public Task AppUpdateInfo => new(new AppUpdateInfo(AvailableVersionCode), null);

            public bool StartUpdateFlowForResult(AppUpdateInfo appUpdateInfo, int appUpdateType, Activity activity, int requestCode)
            {
                if (!appUpdateInfo.IsUpdateTypeAllowed(appUpdateType)) return false;
                lock (StartedFlows) StartedFlows.Add(appUpdateType);
                return true;
            }

            public Task CompleteUpdate() => new(null, new System.InvalidOperationException("No update has been downloaded."));
        }
    }
}
