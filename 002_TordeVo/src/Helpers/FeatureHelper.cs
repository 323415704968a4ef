using TordeVo.AppConfig;
using TordeVo.Services;

namespace TordeVo.Helpers;

public static class FeatureHelper
{
    /// <summary>
    /// True only when the features load and the "Register.SkipAddress" switch is on: the register
    /// then goes from the basic data straight to the credentials.
    /// </summary>
    public static async Task<bool> ShouldSkipAddressAsync()
    {
        var loaded = await ContentService.Instance.LoadFeaturesAsync(false);
        return loaded && ContentService.Instance.GetFeatureAsBool(PrisaviaFeatures.RegisterSkipAddress);
    }
}
