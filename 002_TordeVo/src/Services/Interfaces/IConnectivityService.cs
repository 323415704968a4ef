/*
 * Exposes the current connectivity state and an event for its changes, and checks whether a remote
 * host answers on a port.
 */
using TordeVo.Models.Enums;

namespace TordeVo.Services.Interfaces;

public interface IConnectivityService
{
    ConnectivityState CurrentState { get; }
    event EventHandler<ConnectivityChangedEventArgs>? ConnectivityChanged;
    /// <summary>
    /// By default it probes port 80 and waits 5000 ms.
    /// </summary>
    Task<bool> IsRemoteReachable(string host, int port = 80, int timeoutMs = 5000);
    void ConfigureRemoteHost(string host, int port = 80);
}
