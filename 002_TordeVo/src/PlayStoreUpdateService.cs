/*
 * Checks Google Play for a newer app version and, when one exists, starts Play's in-app update
 * flow from an activity. CheckForUpdate reads a configuration flag to pick an immediate or
 * flexible update, then asks the update manager for update info. The answer arrives later through
 * OnCompleteListener, which forwards the Play Core task to a lambda. Failures in the update check
 * are logged under the UpdateCheck tag rather than thrown, both while registering the listener and
 * inside the callback.
 */
using System;
using Android.App;
using Android.Util;
using TordeVo.Interfaces;
using TordeVo.Services.Interfaces;
using Microsoft.Maui.ApplicationModel;
using Xamarin.Google.Android.Play.Core.AppUpdate;
using Xamarin.Google.Android.Play.Core.Install.Model;
using Exception = System.Exception;

namespace TordeVo;

public class PlayStoreUpdateService : IAppUpdateService
{
    /// <summary>
    /// Passed with the update flow so its result can be recognised when it returns to the activity.
    /// </summary>
    private const int UpdateRequestCode = 12345;

    private readonly IAppUpdateManager _appUpdateManager;
    private readonly Activity _activity;
    private readonly IAppConfigurationManager _appConfigManager;

    /// <summary>
    /// The activity and update manager are captured once here, so the service targets whichever
    /// activity was current at construction.
    /// </summary>
    public PlayStoreUpdateService(IAppConfigurationManager appConfigManager)
    {
        _appConfigManager = appConfigManager;
        _activity = Platform.CurrentActivity ?? Android.App.Application.Context as Activity;
        _appUpdateManager = AppUpdateManagerFactory.Create(_activity ?? Android.App.Application.Context);
    }

    /// <summary>
    /// As async void, callers cannot await the check, and it keeps running after they return; a
    /// true configuration result selects Immediate, anything else Flexible.
    /// </summary>
    public async void CheckForUpdate()
    {
        var updateType = await _appConfigManager.GetShowImmediatelyInAppUpdateModalAsync(false)
            ? AppUpdateType.Immediate
            : AppUpdateType.Flexible;

        CheckForUpdateAndPromptInlineIfNeeded(updateType);
    }

    private void CheckForUpdateAndPromptInlineIfNeeded(int updateType)
    {
        try
        {
            // The update flow is started from this activity, so a null activity ends the
            // check here.
            if (_activity == null)
            {
                Log.Warn("UpdateCheck", "Activity is null, cannot proceed with update.");
                return;
            }

            // The update info comes as a Play Core task whose listener runs on completion, so this
            // method returns before any update decision is made.
            var appUpdateInfoTask = _appUpdateManager.AppUpdateInfo;

            appUpdateInfoTask.AddOnCompleteListener(new OnCompleteListener(task =>
            {
                if (!task.IsSuccessful)
                {
                    Log.Warn("UpdateCheck", "Failed to retrieve app update info.");
                    return;
                }

                // A separate try is needed because the callback runs after the outer try has
                // already exited.
                try
                {
                    // GetResult is given the Java class of AppUpdateInfo, and the pattern check
                    // below guards against a null or differently typed result.
                    var resultAux = task.GetResult(Java.Lang.Class.FromType(typeof(AppUpdateInfo))); // Pega o objeto
                    if (resultAux is not AppUpdateInfo appUpdateInfo)
                    {
                        Log.Warn("UpdateCheck", "AppUpdateInfo is null.");
                        return;
                    }

                    if (appUpdateInfo.UpdateAvailability() == UpdateAvailability.UpdateAvailable)
                    {
                        // The chosen update type must be allowed for this update; otherwise no
                        // flow starts and the check only logs.
                        if (appUpdateInfo.IsUpdateTypeAllowed(updateType))
                        {
                            // Starts Play's update UI over the captured activity, tagged with
                            // UpdateRequestCode.
                            _appUpdateManager.StartUpdateFlowForResult(
                                appUpdateInfo,
                                updateType,
                                _activity,
                                UpdateRequestCode);
                        }
                        else
                        {
                            Log.Info("UpdateCheck", "Update available, but immediate update not allowed.");
                        }
                    }
                    else
                    {
                        Log.Info("UpdateCheck", "No update available.");
                    }
                }
                catch (Exception ex)
                {
                    Log.Error("UpdateCheck", $"Exception during update check: {ex.Message}");
                }
            }));
        }
        catch (Exception ex)
        {
            Log.Error("UpdateCheck", $"Outer exception: {ex.Message}");
        }
    }
}

/// <summary>
/// Wraps a lambda as a Play Core completion listener; OnComplete passes the finished task straight
/// to it.
/// </summary>
internal class OnCompleteListener(Action<Xamarin.Google.Android.Play.Core.Tasks.Task>? callback)
    : Java.Lang.Object, Xamarin.Google.Android.Play.Core.Tasks.IOnCompleteListener
{
    public void OnComplete(Xamarin.Google.Android.Play.Core.Tasks.Task task)
    {
        callback(task);
    }
}
