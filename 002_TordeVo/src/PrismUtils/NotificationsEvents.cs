using Prism.Events;

namespace TordeVo.PrismUtils;

/// <summary>
/// Published when the home has stored the notifications it received; the notifications page reloads.
/// </summary>
public class NotificationsProcessedEvent : PubSubEvent
{
}

/// <summary>
/// Published with the number of unread notifications whenever it changes.
/// </summary>
public class NotificationsChangedEventPubSub : PubSubEvent<NotificationsChangedEvent>
{
}

public record NotificationsChangedEvent(int Count);
