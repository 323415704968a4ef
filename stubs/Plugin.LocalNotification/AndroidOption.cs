// Stand-in for the Plugin.LocalNotification package (Android options), which this machine cannot
// get: only the members the app calls.
namespace Plugin.LocalNotification.AndroidOption;

public enum AndroidImportance { Default, High }

public class AndroidOptions
{
    public string ChannelId { get; set; } = string.Empty;
    public AndroidIcon IconSmallName { get; set; } = new();
}

public class AndroidIcon
{
    public string ResourceName { get; set; } = string.Empty;
}

public class NotificationChannelRequest
{
    public string Id { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    public AndroidImportance Importance { get; set; } = AndroidImportance.Default;
    public string Sound { get; set; } = string.Empty;
    public bool EnableVibration { get; set; }
}

public class AndroidLocalNotificationBuilder
{
    /// <summary>Creates the channel (kept in LocalNotificationCenter.Current.Channels); as on Android, a channel keeps the settings it was first created with.</summary>
    public AndroidLocalNotificationBuilder AddChannel(NotificationChannelRequest channel)
    {
        LocalNotificationCenter.Current.AddChannel(channel);
        return this;
    }
}
