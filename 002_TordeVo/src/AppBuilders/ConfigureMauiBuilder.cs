/*
 * Forwards Android deep links to the MAUI app. The data URI of the intent that starts an activity,
 * and of any intent delivered later to a running one, is sent to the app as an app link request.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Microsoft.Maui.LifecycleEvents;

namespace TordeVo.AppBuilders;

public static class ConfigureMauiBuilder
{
    public static MauiAppBuilder PrisaviaBuilder(this MauiAppBuilder builder)
    {
        builder.ConfigureLifecycleEvents(lifecycle =>
        {
            lifecycle.AddAndroid(android =>
            {
                // Covers a cold start. If Application.Current is still null at this point, the
                // link is not forwarded.
                android.OnCreate((activity, bundle) =>
                {
                    var uriDataString = activity.Intent?.DataString;
                    if (!string.IsNullOrEmpty(uriDataString))
                    {
                        var uri = new Uri(uriDataString);
                        Microsoft.Maui.Controls.Application.Current?.SendOnAppLinkRequestReceived(uri);
                    }
                });
                // Covers a link that arrives while the activity already exists. In both handlers,
                // new Uri throws on a data string that is not an absolute URI.
                android.OnNewIntent((activity, intent) =>
                {
                    var intentData = intent?.DataString;
                    if (!string.IsNullOrEmpty(intentData))
                    {
                        var uri = new Uri(intentData);
                        Microsoft.Maui.Controls.Application.Current?.SendOnAppLinkRequestReceived(uri);
                    }
                });
            });
        });

        return builder;
    }
}
