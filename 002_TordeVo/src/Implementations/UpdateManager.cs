/*
 * Asks Google Play, through the Play Core in-app update library, whether a newer build of the
 * installed Android app exists and, if one does, starts the full-screen immediate update flow. The
 * constructor captures the application context and whichever activity is current at that moment.
 * CheckForUpdates passes that activity and a request code to a listener registered on the
 * asynchronous update-info query. Once Play replies, the listener decides whether to launch the
 * flow.
 */
using Android.App;
using Android.Content;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;
using Java.Lang;
using Microsoft.Maui.ApplicationModel;
using Xamarin.Google.Android.Play.Core.AppUpdate;
using Xamarin.Google.Android.Play.Core.Tasks;
using Xamarin.Google.Android.Play.Core.Install.Model;
using TordeVo.Interfaces;

#nullable disable

namespace TordeVo.Implementations
{
    class UpdateManager : IPrisaviaAppUpdateManager
    {
        private readonly Context context;
        private readonly Activity activity;
        private readonly Action<string> onError;
        private readonly Action<bool> onSuccess;
        /// <summary>
        /// Request code passed to StartUpdateFlowForResult; the activity's result callback receives
        /// it, so any handler there must compare against this same value.
        /// </summary>
        public int _requestUpdate = 1568;

        /// <summary>
        /// Both values are read once here, so the flow is always launched from the activity that
        /// was current when this manager was created, even if that activity has since been
        /// replaced.
        /// </summary>
        public UpdateManager()
        {
            context = Platform.AppContext;
            activity = Platform.CurrentActivity;
        }

        public void CheckForUpdates()
        {
            var appUpdateManager = AppUpdateManagerFactory.Create(context);
            // The query runs asynchronously and only a successful reply reaches the listener; a
            // failed query produces no callback through this code.
            appUpdateManager.AppUpdateInfo.AddOnSuccessListener(
                new AppUpdateSuccessListener(
                    appUpdateManager,
                    activity,
                    _requestUpdate,
                    activity.Intent
                )
            );
        }

        #region AppUpdateSuccessListener
        /// <summary>
        /// Derives from Java.Lang.Object so the Android runtime can hold and call it as an
        /// implementation of the Java listener interface.
        /// </summary>
        public class AppUpdateSuccessListener : Java.Lang.Object, IOnSuccessListener
        {
            readonly IAppUpdateManager _appUpdateManager;
            readonly Activity _mainActivity;
            readonly int _update_request;
            Intent _intent;
            public AppUpdateSuccessListener(IAppUpdateManager appUpdateManager, Activity mainActivity, int update_request, Intent intent)
            {
                _appUpdateManager = appUpdateManager;
                _mainActivity = mainActivity;
                _update_request = update_request;
                _intent = intent;
            }

            public void OnSuccess(Java.Lang.Object p0)
            {
                // Play delivers the reply as a Java object; any other type ends the callback
                // without action.
                var appUpdateInfo = p0 as AppUpdateInfo;
                if (appUpdateInfo == null)
                    return;

                // Builds a readable summary of the reply; the decision to launch the flow below
                // does not depend on it.
                var text = $"AVAILABLE VERSION CODE {appUpdateInfo.AvailableVersionCode()}";
                var availability = appUpdateInfo.UpdateAvailability();

                text += $"\navailability: {availability}";
                text += $"\ninfo Immediate: {appUpdateInfo.IsUpdateTypeAllowed(AppUpdateType.Immediate)}";
                text += $"\ninfo Flexible: {appUpdateInfo.IsUpdateTypeAllowed(AppUpdateType.Flexible)}";

                // Launches only when an update is available and Play permits the immediate type;
                // an available update that allows only the flexible type gets no flow here.
                if (availability.Equals(UpdateAvailability.UpdateAvailable) &&
                    appUpdateInfo.IsUpdateTypeAllowed(AppUpdateType.Immediate))
                {
                    text += "\nStartUpdateFlowForResult";
                    _appUpdateManager.StartUpdateFlowForResult(
                            appUpdateInfo,
                            AppUpdateType.Immediate,
                            _mainActivity,
                            _update_request);
                }

                if (availability.Equals(UpdateAvailability.UpdateNotAvailable) ||
                    availability.Equals(UpdateAvailability.Unknown))
                {
                    text += $"\nUPDATE NOT AVAILABLE {appUpdateInfo.AvailableVersionCode()}";
                }
            }

            private void LaunchRestartDialog(IAppUpdateManager appUpdateManager)
            {
                var dialog = (new AlertDialog.Builder(_mainActivity)).Create();
                dialog.SetMessage("Application successfully updated! You need to restart the app in order to use this new features");
                dialog.SetCancelable(false);
                // CompleteUpdate asks Play to install an already downloaded update and restart the
                // app; the dialog is not cancelable, so this button is the only way to close it.
                dialog.SetButton((int)DialogButtonType.Positive, "Restart", (o, args) => appUpdateManager.CompleteUpdate());
                dialog.Show();
            }

        }

        #endregion AppUpdateSuccessListener

    }
}
