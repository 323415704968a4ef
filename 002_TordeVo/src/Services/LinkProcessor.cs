using Prism.Navigation;
using TordeVo.AppConfig;
using TordeVo.Extensions;

namespace TordeVo.Services;

/// <summary>
/// Opens the links that the app's texts and notifications carry: "app://Page?param=value" goes to
/// that page of the app, web links to the browser, and mail or other apps' links to the phone.
/// </summary>
public static class LinkProcessor
{
    public static void Publish(string link) => _ = OpenAsync(link);

    public static LinkType GetLinkType(string link)
    {
        if (link.StartsWith("app://", StringComparison.OrdinalIgnoreCase))
            return LinkType.App;
        if (link.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase))
            return LinkType.Email;
        if (link.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || link.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            return LinkType.HttpExternal;
        return LinkType.AnotherApp;
    }

    private static async Task OpenAsync(string link)
    {
        if (string.IsNullOrWhiteSpace(link))
            return;

        try
        {
            switch (GetLinkType(link))
            {
                case LinkType.App:
                    var navigation = AppUtils.CurrentNavigationService ?? DryIoc.Resolver.Resolve<INavigationService>(PrisaviaSettings.Instances.Container);
                    await navigation.NavigateExAsync(link["app://".Length..]);
                    break;
                case LinkType.HttpExternal:
                    await Browser.OpenAsync(link, BrowserLaunchMode.External);
                    break;
                default:
                    await Launcher.OpenAsync(link);
                    break;
            }
        }
        catch (Exception ex)
        {
            AnalyticsService.Instance.TrackException(ex, ("Link", link));
        }
    }
}
