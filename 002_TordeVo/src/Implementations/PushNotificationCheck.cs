/*
 * Reports whether the user currently allows this app to post notifications, by asking AndroidX
 * NotificationManagerCompat for the application context.
 */
using AndroidX.Core.App;
using TordeVo.Interfaces;

namespace TordeVo.Implementations;

public class PushNotificationCheck : IPushNotificationCheck
{
    public bool IsRegisteredForNotifications()
    {
        var notificationManagerCompat =
            NotificationManagerCompat.From(Android.App.Application.Context);

        return notificationManagerCompat.AreNotificationsEnabled();
    }
}
