namespace TordeVo.Services.ApiConnection.Interfaces;

/// <summary>
/// Result-wrapped access to configuration settings.
/// </summary>
public interface IConfigurationService
{
    /// <summary>
    /// The global alias stops TordeVo.Models resolving inside the TordeVo.Services namespace.
    /// </summary>
    Task<ApiResultNew<global::TordeVo.Models.SettingsModel>> GetSettingsByKeyAsync(string key, CancellationToken cancellationToken = default);
    Task<ApiResultNew<ICollection<global::TordeVo.Models.SettingsModel>>> GetAllSettingsAsync(string category = null, CancellationToken cancellationToken = default);
}
