using Prism.Events;

namespace TordeVo.PrismUtils;

/// <summary>
/// Published with the data of each push message that the phone receives (Firebase), its title under "title".
/// </summary>
public class PushNotificationEvent : PubSubEvent<IDictionary<string, string>>
{
}
