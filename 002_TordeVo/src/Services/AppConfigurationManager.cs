namespace TordeVo.Services;

using TordeVo.Services.ApiConnection.Interfaces;
using TordeVo.Services.Interfaces;
using System.Threading.Tasks;
using TordeVo.Models;
using System.Linq;
using TordeVo.Services.ApiConnection;

/// <summary>
/// Service for accessing app configuration settings
/// </summary>
public class AppConfigurationManager : IAppConfigurationManager
{
    private readonly IConfigurationService _configurationService;
    private const string DefaultSupportLink = "https://api.whatsapp.com/send?phone=5500000000000";
    
    // Cached values (loaded once on first access)
    private string _supportLinkCache;
    /// <summary>
    /// The loaded flags are separate from the cached values, so a failed fetch is cached too and is
    /// not retried until forceRefresh is set.
    /// </summary>
    private bool _supportLinkLoaded;
    private bool? _showImmediatelyCache;
    private bool _showImmediatelyLoaded;

    public AppConfigurationManager(IConfigurationService configurationService)
    {
        _configurationService = configurationService;
    }


    /// <summary>
    /// Gets the support link from the settings.
    /// Value is loaded once and cached for performance.
    /// </summary>
    /// <param name="forceRefresh">If true, bypasses cache and fetches fresh value from API</param>
    /// <returns>The support link URL</returns>
    public async Task<string> GetSupportLinkAsync(bool forceRefresh = false)
    {
        if (!forceRefresh && _supportLinkLoaded)
        {
            // A null cache after loading still returns the default link.
            return _supportLinkCache ?? DefaultSupportLink;
        }

        try
        {
            ApiResultNew<SettingsModel> resultNew = await _configurationService.GetSettingsByKeyAsync("SupportLink");

            if (resultNew != null && resultNew.Success && resultNew.Result != null)
            {
                // A setting with a null value falls back to the default link.
                _supportLinkCache = resultNew.Result.Value ?? DefaultSupportLink;
            }
            else
            {
                _supportLinkCache = DefaultSupportLink;
            }
            
            _supportLinkLoaded = true;
        }
        catch
        {
            // Any exception caches the default link for the rest of this instance's lifetime,
            // unless forceRefresh is used.
            _supportLinkCache = DefaultSupportLink;
            _supportLinkLoaded = true;
        }

        return _supportLinkCache;
    }

    /// <summary>
    /// Gets whether to show immediately in app update. True means is important and should not shows further.
    /// Value is loaded once and cached for performance.
    /// </summary>
    /// <param name="forceRefresh">If true, bypasses cache and fetches fresh value from API</param>
    /// <returns>True to show immediately, false otherwise</returns>
    public async Task<bool> GetShowImmediatelyInAppUpdateModalAsync(bool forceRefresh = false)
    {
        if (!forceRefresh && _showImmediatelyLoaded)
        {
            return _showImmediatelyCache ?? false;
        }

        try
        {
            ApiResultNew<SettingsModel> resultNew = await _configurationService.GetSettingsByKeyAsync("ShowImmediatelyInAppUpdateModal");

            if (resultNew != null && resultNew.Success && resultNew.Result != null)
            {
                var value = resultNew.Result.Value;
                // Only a value that bool.TryParse reads as true (case-insensitive "true") gives
                // true. Empty or unparseable values give false.
                _showImmediatelyCache = bool.TryParse(value, out var showImmediately) && showImmediately;
            }
            else
            {
                _showImmediatelyCache = false;
            }
            
            _showImmediatelyLoaded = true;
        }
        catch
        {
            _showImmediatelyCache = false;
            _showImmediatelyLoaded = true;
        }

        return _showImmediatelyCache ?? false;
    }
}
