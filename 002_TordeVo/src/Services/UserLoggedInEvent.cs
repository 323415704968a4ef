using Prism.Events;

namespace TordeVo.Services;

/// <summary>
/// Published with true when a login succeeds; the menu listens to it.
/// </summary>
public class UserLoggedInEvent : PubSubEvent<bool>
{
}
