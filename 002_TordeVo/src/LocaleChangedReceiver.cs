using Android.App;
using Android.Content;
using LocalizationResourceManager.Maui;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using TordeVo.Helpers;

namespace TordeVo;

/// <summary>
/// BroadcastReceiver that detects when the system locale changes
/// and synchronizes the app's language accordingly
/// </summary>
[BroadcastReceiverAttribute(Enabled = true, Exported = false)]
[IntentFilter(new[] { Intent.ActionLocaleChanged })]
public class LocaleChangedReceiver : BroadcastReceiver
{
    public override void OnReceive(Context context, Intent intent)
    {
        var loc = MauiApplication.Current.Services.GetService<ILocalizationResourceManager>();
        // The language sync is posted to the main thread because it changes interface resources.
        // The manager is resolved first, on the receiver's thread.
        MainThread.BeginInvokeOnMainThread(() =>
        {
            SystemLocaleHelper.LocaleSync.TrySyncFromSystem(loc);
        });
    }
}
