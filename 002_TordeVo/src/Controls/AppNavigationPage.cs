namespace TordeVo.Controls;

/// <summary>
/// The navigation page that every "/NavigationPage/..." route of the app opens.
/// </summary>
public class AppNavigationPage : NavigationPage
{
    public AppNavigationPage()
    {
    }

    public AppNavigationPage(Page root) : base(root)
    {
    }
}
