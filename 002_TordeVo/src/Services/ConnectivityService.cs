/*
 * Maps the platform network state to Online, Reconnecting or Offline and raises its own event for
 * each platform change. Once ConfigureRemoteHost has set a host, an Online reading is confirmed by
 * a TCP connect to that host before it is raised; until then the platform state is passed on
 * unchanged.
 */
using System.Net.Sockets;
using TordeVo.Models.Enums;
using TordeVo.Services.Interfaces;
using ConnectivityChangedEventArgs = TordeVo.Services.Interfaces.ConnectivityChangedEventArgs;

namespace TordeVo.Services;

/// <summary>
/// Connectivity from the platform's network state; with a remote host configured, a network that
/// reports internet but cannot reach the host counts as reconnecting.
/// </summary>
public class ConnectivityService : IConnectivityService
{
    private string? _remoteHost;
    private int _remotePort = 80;

    public ConnectivityService()
    {
        Connectivity.Current.ConnectivityChanged += OnConnectivityChanged;
    }

    /// <summary>
    /// Constrained or local-only access counts as Reconnecting; any other value, such as None, is
    /// Offline.
    /// </summary>
    public ConnectivityState CurrentState => Connectivity.Current.NetworkAccess switch
    {
        NetworkAccess.Internet => ConnectivityState.Online,
        NetworkAccess.ConstrainedInternet or NetworkAccess.Local => ConnectivityState.Reconnecting,
        _ => ConnectivityState.Offline
    };

    public event EventHandler<ConnectivityChangedEventArgs>? ConnectivityChanged;

    /// <summary>
    /// Any failure, including the timeout cancelling the connect, gives false; with the default
    /// 5000 ms a host that does not answer within five seconds counts as unreachable.
    /// </summary>
    public async Task<bool> IsRemoteReachable(string host, int port = 80, int timeoutMs = 5000)
    {
        using var client = new TcpClient();
        using var timeout = new CancellationTokenSource(timeoutMs);
        try
        {
            await client.ConnectAsync(host, port, timeout.Token);
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    public void ConfigureRemoteHost(string host, int port = 80)
    {
        _remoteHost = host;
        _remotePort = port;
    }

    /// <summary>
    /// The host check runs only for an Online reading, so the event may come up to the timeout
    /// after the platform change.
    /// </summary>
    private async void OnConnectivityChanged(object? sender, Microsoft.Maui.Networking.ConnectivityChangedEventArgs e)
    {
        var state = CurrentState;
        if (state == ConnectivityState.Online && _remoteHost is not null && !await IsRemoteReachable(_remoteHost, _remotePort))
            state = ConnectivityState.Reconnecting;

        ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs(state));
    }
}
