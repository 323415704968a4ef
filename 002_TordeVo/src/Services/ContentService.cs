using Refit;
using TordeVo.AppConfig;
using TordeVo.Factories;
using TordeVo.Helpers;
using TordeVo.Services.ApiConnection.Interfaces;

namespace TordeVo.Services;

/// <summary>
/// The content the backend publishes as files: the goalkeeper's share card and the feature
/// switches.
/// </summary>
public class ContentService
{
    public static ContentService Instance { get; } = new();

    /// <summary>
    /// The card image of the current goalkeeper; the test environment keeps its cards apart.
    /// </summary>
    public string GetImageLink()
    {
        var folder = PrisaviaSettings.IsRunningOnTestEnviroment ? "hlog" : "public";
        return $"{PrisaviaSettings.Backend.ApiBaseUrl}/{folder}/card/{PrisaviaSettings.User.Current.Goalkeeper.NickName}.png";
    }

    /// <summary>
    /// Reads the feature switches (features.json) into PrisaviaSettings.Features once, or again
    /// with forceRefresh; false when they could not be read.
    /// </summary>
    public async Task<bool> LoadFeaturesAsync(bool forceRefresh)
    {
        if (!forceRefresh && PrisaviaSettings.Features.Items.Count > 0)
            return true;

        try
        {
            var api = RestService.For<IEndPoints>(HttpClientFactory.New(), RefitConfigurationHelper.GetDefaultRefitSettings());
            var features = await api.GetFeatures();
            PrisaviaSettings.Features.Items = features.ToDictionary(f => f.Key, f => bool.TryParse(f.Value?.ToString(), out var on) && on);
            return true;
        }
        catch (Exception ex)
        {
            AnalyticsService.Instance.TrackException(ex);
            return false;
        }
    }

    public bool GetFeatureAsBool(string name) => PrisaviaSettings.Features.IsEnabled(name);
}
