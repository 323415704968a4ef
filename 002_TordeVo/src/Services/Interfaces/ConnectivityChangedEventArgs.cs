/*
 * Carries the new connectivity state from a change event, with IsConnected true only for Online.
 */
using TordeVo.Models.Enums;

namespace TordeVo.Services.Interfaces;

public class ConnectivityChangedEventArgs : EventArgs
{
    public ConnectivityChangedEventArgs(ConnectivityState newState)
    {
        NewState = newState;
    }

    public ConnectivityState NewState { get; }
    public bool IsConnected => NewState == ConnectivityState.Online;
}
