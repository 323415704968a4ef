// Stand-in for the Plugin.LocalNotification package, which this machine cannot get: only the members
// the app calls. There is no system tray here: shown and scheduled notifications and the channels
// stay in memory, where a host reads them (GetPendingNotificationList / GetDeliveredNotificationList
// / Channels); Cancel removes them.
using Plugin.LocalNotification.AndroidOption;

namespace Plugin.LocalNotification;

public static class LocalNotificationCenter
{
    public static NotificationService Current { get; } = new();
}

public class NotificationService
{
    readonly List<NotificationRequest> _notifications = [];
    readonly List<NotificationChannelRequest> _channels = [];
    bool _permitted;

    public IReadOnlyList<NotificationChannelRequest> Channels { get { lock (_channels) return _channels.ToList(); } }

    internal void AddChannel(NotificationChannelRequest channel)
    {
        lock (_channels) if (!_channels.Any(c => c.Id == channel.Id)) _channels.Add(channel);
    }

    /// <summary>Shows the request now, or keeps it until Schedule.NotifyTime; a request with the id of an earlier one replaces it.</summary>
    public Task<bool> Show(NotificationRequest request)
    {
        lock (_notifications) { _notifications.RemoveAll(n => n.NotificationId == request.NotificationId); _notifications.Add(request); }
        return Task.FromResult(true);
    }

    public bool Cancel(params int[] notificationIdList)
    {
        lock (_notifications) return _notifications.RemoveAll(n => notificationIdList.Contains(n.NotificationId)) > 0;
    }

    public Task<IList<NotificationRequest>> GetPendingNotificationList() => List(n => n.Schedule.NotifyTime > DateTime.Now);

    public Task<IList<NotificationRequest>> GetDeliveredNotificationList() => List(n => !(n.Schedule.NotifyTime > DateTime.Now));

    Task<IList<NotificationRequest>> List(Func<NotificationRequest, bool> filter)
    {
        lock (_notifications) return Task.FromResult<IList<NotificationRequest>>(_notifications.Where(filter).ToList());
    }

    public Task<bool> AreNotificationsEnabled() => Task.FromResult(_permitted);

    /// <summary>No user to ask here: the permission is granted.</summary>
    public Task<bool> RequestNotificationPermission() => Task.FromResult(_permitted = true);
}

public class NotificationRequest
{
    public int NotificationId { get; set; }
    public string Title { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    public string Sound { get; set; } = string.Empty;
    public string ReturningData { get; set; } = string.Empty;
    public AndroidOptions Android { get; set; } = new();
    public NotificationRequestSchedule Schedule { get; set; } = new();
}

public class NotificationRequestSchedule
{
    public DateTime? NotifyTime { get; set; }
}

public class LocalNotificationBuilder
{
    public LocalNotificationBuilder AddAndroid(Action<AndroidLocalNotificationBuilder> android)
    {
        android(new AndroidLocalNotificationBuilder());
        return this;
    }
}

public static class LocalNotificationExtensions
{
    public static MauiAppBuilder UseLocalNotification(this MauiAppBuilder builder, Action<LocalNotificationBuilder>? configure = null)
    {
        configure?.Invoke(new LocalNotificationBuilder());
        return builder;
    }
}
