/*
 * Routes each help-menu tap by its string key. The FAQ key opens its page, and support and
 * denouncement open the same support service. The two terms keys fetch a URL setting and open it
 * in the generic web view, titled with the localized text for that key. A failed setting lookup
 * shows the backend's message instead. Keys not listed fall through the switch and do nothing.
 */
using CommunityToolkit.Mvvm.Input;
using LocalizationResourceManager.Maui;
using Prism.Navigation;
using TordeVo.Extensions;
using TordeVo.Services;
using TordeVo.Services.ApiConnection.Interfaces;
using TordeVo.Services.Interfaces;

namespace TordeVo.ViewModels.Help;

/// <summary>
/// The help menu: the FAQ, WhatsApp support (also for a denouncement) and the two terms, whose
/// addresses are configuration settings under the menu item's key, shown in the web view page.
/// </summary>
public partial class HelpMenuPageViewModel : ViewModelBase
{
    private readonly ISupportService _supportService;
    private readonly IConfigurationService _configurationService;
    private readonly ILocalizationResourceManager _loc;

    public HelpMenuPageViewModel(INavigationService navigationService, ISupportService supportService,
                                 IConfigurationService configurationService, ILocalizationResourceManager loc) : base(navigationService)
    {
        _supportService = supportService;
        _configurationService = configurationService;
        _loc = loc;
    }

    [RelayCommand]
    private async Task MenuItemTapped(string item)
    {
        switch (item)
        {
            case "FAQ":
                await NavigationService.NavigateExAsync("FaqPage");
                break;
            case "Support":
            case "Denouncement":
                await _supportService.OpenWhatsappSupportAsync();
                break;
            case "TermsUseAppWeb":
            case "TermsCommitment":
                // The menu key also serves as the settings key and the localization key, so
                // renaming one means renaming the others to match.
                var setting = await _configurationService.GetSettingsByKeyAsync(item);
                // The pattern needs a successful result with a non-null Value; a null setting also
                // reaches the error branch, where ?. passes a null message.
                if (setting is { Success: true, Result.Value: { } url })
                    await NavigationService.NavigateExAsync("GenericWebViewPage", ("title", _loc[item]), ("url", url));
                else
                    await AppDialogService.ShowErrorAsync(setting?.Message);
                break;
        }
    }
}
