/*
 * Connection states: online, reconnecting, or offline.
 */
namespace TordeVo.Models.Enums;

public enum ConnectivityState
{
	Online,
	Reconnecting,
	Offline
}
