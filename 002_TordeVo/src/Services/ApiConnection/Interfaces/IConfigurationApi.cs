/*
 * Declares a Refit client for configuration settings that fetches one SettingsModel by key, or all
 * settings with category as an optional query filter.
 */
using Refit;

namespace TordeVo.Services.ApiConnection.Interfaces;

public interface IConfigurationApi
{
    [Get("/api/configuration/SettingsByKey")]
    Task<ApiResponse<global::TordeVo.Models.SettingsModel>> GetSettingsByKeyAsync([Query] string key, CancellationToken cancellationToken = default);
    [Get("/api/configuration/AllSettings")]
    Task<ApiResponse<ICollection<global::TordeVo.Models.SettingsModel>>> GetAllSettingsAsync([Query] string category = null, CancellationToken cancellationToken = default);
}
