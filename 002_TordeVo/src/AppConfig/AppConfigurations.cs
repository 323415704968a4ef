/*
 * Fetches the server settings and keeps one flag, ConvocationLevelOn, in a static property. A
 * missing, failed or empty response sets the flag to false, and so does any other exception, which
 * is sent to analytics.
 */
using System;
using System.Threading.Tasks;
using TordeVo.Services.ApiConnection.Interfaces;
using System.Text.Json;
namespace TordeVo.AppConfig;

public static class AppConfigurations
{

    public static bool ConvocationLevelOn { get; private set; }

    public static async Task LoadConfigurations(IApiServices apiServices, bool ignoreCache = false)
    {
        try
        {
            try
            {
                var request = await apiServices.GetSettingsAsync(ignoreCache);

                if (request == null || !request.Success || request.Result == null)
                {
                    ConvocationLevelOn = false;
                    return;
                }
                
                ConvocationLevelOn = request.Result.ConvocationLevelOn ?? false;
            }
            catch (JsonException jsonEx)
            {
                // On a JsonException, the entry stored under the same key as
                // AppCache.Keys.Configurations is dropped and the error is sent to Sentry. The
                // request is then retried once with the cache bypassed, and a failure in that
                // retry falls to the outer catch.
                MonkeyCache.FileStore.Barrel.Current.Empty("ConfigurationsCache");
                Sentry.SentrySdk.CaptureException(jsonEx);
                
                var request = await apiServices.GetSettingsAsync(true);

                if (request == null || !request.Success || request.Result == null)
                {
                    ConvocationLevelOn = false;
                    return;
                }
                
                ConvocationLevelOn = request.Result.ConvocationLevelOn ?? false;
            }
            
        }
        catch (Exception e)
        {
            TordeVo.Services.AnalyticsService.Instance.TrackException(e);
            ConvocationLevelOn = false;
        }
    }
}
