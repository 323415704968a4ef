using Prism.Events;

namespace TordeVo.PrismUtils;

/// <summary>
/// Published when money leaves the wallet (a transfer or a refund); the wallet page reloads its balances.
/// </summary>
public class WalletTransferEvent : PubSubEvent
{
}
