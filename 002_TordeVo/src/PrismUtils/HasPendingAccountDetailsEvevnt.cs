using Prism.Events;

namespace TordeVo.PrismUtils;

/// <summary>
/// Published by AccountDetails.CheckPending with true when a visible profile step is pending.
/// </summary>
public class HasPendingAccountDetailsEvevnt : PubSubEvent<bool>
{
}
