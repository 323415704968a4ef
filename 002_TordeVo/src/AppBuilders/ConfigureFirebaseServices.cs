/*
 * Wires Firebase into the MAUI app on Android and registers the messaging and analytics plugin
 * instances as container singletons. When an activity is created it initializes the Firebase core
 * and then analytics. Two handlers are subscribed to incoming push notifications while the app is
 * being built, so both run for every notification: one publishes every push, and the other
 * publishes only chat pushes, as app events through AppUtils.
 */
using Android.App;
using Android.OS;
using Plugin.Firebase.Analytics;
using TordeVo.Extensions;
using Microsoft.Maui.LifecycleEvents;
using Plugin.Firebase.CloudMessaging;
using TordeVo.AppConfig;
using TordeVo.PrismUtils;
using TordeVo.Models.ChatApiModels;
using TordeVo.Services;

namespace TordeVo.AppBuilders;


#pragma warning disable CA1416
/// <summary>
/// CA1416 (platform compatibility) is silenced around this class because it calls Android-only
/// APIs.
/// </summary>
public static class ConfigureFirebaseServices
{
    public static MauiAppBuilder PrisaviaFirebase(this MauiAppBuilder builder)
    {
        builder.ConfigureLifecycleEvents(events =>
        {
            events.AddAndroid(android =>
            {
                android.OnCreate((activity, _) =>
                    {
                        // The core is initialized first, before any Firebase feature such as
                        // analytics is set up.
                        Plugin.Firebase.Core.Platforms.Android.CrossFirebase.Initialize(activity);
                        FirebaseAnalyticsImplementation.Initialize(activity);
                    })
                    ;
            });
        });
        // The factory returns the plugin's shared Current instance, so each resolution yields the
        // same object the handlers below subscribe to.
        builder.Services.AddSingleton<IFirebaseCloudMessaging>(_ => CrossFirebaseCloudMessaging.Current);
        // Each push message received is handed to the app's view models as a PushNotificationEvent.
        CrossFirebaseCloudMessaging.Current.NotificationReceived += (_, e) => AppUtils.PublishEvent<PushNotificationEvent, IDictionary<string, string>>(new Dictionary<string, string>(e.Notification.Data) { ["title"] = e.Notification.Title });
        // A chat message's push names its conversation (InviteId): the chat hears of it as a ChatPushBodyEvent.
        CrossFirebaseCloudMessaging.Current.NotificationReceived += (_, e) =>
        {
            // Only a push whose data has an InviteId that parses as an int is published: "42"
            // gives InviteId 42, while "abc" or a missing key publishes nothing.
            if (e.Notification.Data.TryGetValue(nameof(ChatPushBodyModel.InviteId), out var inviteId) && int.TryParse(inviteId, out var id))
                AppUtils.PublishEvent<ChatPushBodyEvent, ChatPushBodyModel>(new ChatPushBodyModel { InviteId = id, Body = e.Notification.Body });
        };
        builder.Services.AddSingleton<Plugin.Firebase.Analytics.IFirebaseAnalytics>(_ => Plugin.Firebase.Analytics.CrossFirebaseAnalytics.Current);
        return builder;
    }
}
#pragma warning restore CA1416
