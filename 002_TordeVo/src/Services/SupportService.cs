/*
 * Gets the support link from the app configuration and opens it with the system launcher,
 * optionally under a loading popup with a localized message.
 */
using TordeVo.Services.Interfaces;
using LocalizationResourceManager.Maui;
using Microsoft.Maui.ApplicationModel;
using System;
using System.Threading.Tasks;

namespace TordeVo.Services;

public class SupportService : ISupportService
{
    private readonly ILoadingService _loadingService;
    private readonly IAppConfigurationManager _appConfig;
    private readonly ILocalizationResourceManager _localizationResource;

    public SupportService(
        ILoadingService loadingService,
        IAppConfigurationManager appConfig,
        ILocalizationResourceManager localizationResource)
    {
        _loadingService = loadingService;
        _appConfig = appConfig;
        _localizationResource = localizationResource;
    }

    public async Task<string?> GetSupportLinkAsync(bool showLoading = true)
    {
        if (!showLoading)
        {
            // The manager keeps the link once loaded; only this service shows an overlay.
            return await _appConfig.GetSupportLinkAsync(forceRefresh: false);
        }

        // The handle from ShowAsync is disposed when the block ends, including when the lookup
        // throws, which hides the popup.
        using (await _loadingService.ShowAsync(_localizationResource["OpeningWhatsAppMessage"]))
        {
            return await _appConfig.GetSupportLinkAsync(forceRefresh: false);
        }
    }

    public async Task OpenWhatsappSupportAsync(bool showLoading = true)
    {
        var whatsappLink = await GetSupportLinkAsync(showLoading);
        // A null or empty link opens nothing.
        if (string.IsNullOrEmpty(whatsappLink))
            return;

        await MainThread.InvokeOnMainThreadAsync(async () =>
        {
            await Task.Delay(50);
            // new Uri throws if the link is not an absolute URI.
            await Launcher.OpenAsync(new Uri(whatsappLink));
        });
    }
}
