/*
 * Reads the backend's key/value settings, one by key or all of them, optionally narrowed by
 * category, each call run through the API handler with its loading popup turned off.
 */
using Refit;
using TordeVo.Factories;
using TordeVo.Helpers;
using TordeVo.Models;
using TordeVo.Services.ApiConnection.Interfaces;

namespace TordeVo.Services.ApiConnection;

/// <summary>
/// The backend's key/value settings, read through the API handler without a loading popup.
/// </summary>
public class ConfigurationService : IConfigurationService
{
    private readonly IApiHandler _apiHandler;

    public ConfigurationService(IApiHandler apiHandler)
    {
        _apiHandler = apiHandler;
    }

    /// <summary>
    /// Built anew on each access from a fresh client of HttpClientFactory.New and the default Refit
    /// settings, not from a separate base URL as the chat service is.
    /// </summary>
    private static IConfigurationApi Api => RestService.For<IConfigurationApi>(HttpClientFactory.New(), RefitConfigurationHelper.GetDefaultRefitSettings());

    public Task<ApiResultNew<SettingsModel>> GetSettingsByKeyAsync(string key, CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.GetSettingsByKeyAsync(key, cancellationToken), new ApiHandlerOptions { ShowLoading = false });

    /// <summary>
    /// A null category is passed to the API as it is.
    /// </summary>
    public Task<ApiResultNew<ICollection<SettingsModel>>> GetAllSettingsAsync(string category = null, CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.GetAllSettingsAsync(category, cancellationToken), new ApiHandlerOptions { ShowLoading = false });
}
