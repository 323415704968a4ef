namespace TordeVo.PrismUtils.Constants;

/// <summary>
/// The main menu's options, in the order of the command parameters its items send.
/// </summary>
public enum MenuPopupOptions
{
    UserProfile,
    MyAccount,
    MyEvaluations,
    Support,
    Notifications,
    Settings,
    ShareApp,
    RateApp
}
