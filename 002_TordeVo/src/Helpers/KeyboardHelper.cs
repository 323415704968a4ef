namespace TordeVo.Helpers;

/// <summary>
/// The on-screen keyboard's appearance, raised by the platform when the keyboard opens or closes.
/// </summary>
public static class KeyboardHelper
{
    public static event Action? KeyboardShown;
    public static event Action? KeyboardHidden;
}
