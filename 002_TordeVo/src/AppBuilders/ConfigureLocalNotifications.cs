/*
 * Sets up the local notification plugin with one Android notification channel, which has high
 * importance, vibration and a custom sound.
 */
using Plugin.LocalNotification;
using Plugin.LocalNotification.AndroidOption;

namespace TordeVo.AppBuilders;

public static class ConfigureLocalNotifications

{
    public static MauiAppBuilder PrisaviaLocalNotifications(this MauiAppBuilder builder)
    {
        builder.UseLocalNotification(config =>
        {
            config.AddAndroid(androidConfig =>
            {
                // Notifications must name this channel Id to get its sound and importance. Android
                // keeps a channel's settings once it exists, so later edits here may not reach
                // devices that already have it.
                androidConfig.AddChannel(
                    new NotificationChannelRequest
                    {
                        Id = "ReminderChannel",
                        Name = "Lembretes",
                        Description = "Lembretes Gerais",
                        Importance = AndroidImportance.High,
                        Sound = "boxing_bell_lembrete",
                        EnableVibration = true
                    });
            });
        });
        return builder;
    }
}
