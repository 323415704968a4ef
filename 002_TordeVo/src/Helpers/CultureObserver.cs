using System.ComponentModel;
using System.Globalization;
using LocalizationResourceManager.Maui;
using TordeVo.AppConfig;

namespace TordeVo.Helpers;

/// <summary>
/// Keeps the thread cultures and the app's stored culture in step with the localization manager,
/// whoever changes it (the language switch or the system locale receiver).
/// </summary>
public class CultureObserver
{
    private readonly ILocalizationResourceManager _loc;

    public CultureObserver(ILocalizationResourceManager loc)
    {
        _loc = loc;
        _loc.PropertyChanged += OnLocalizationChanged;
    }

    private void OnLocalizationChanged(object? sender, PropertyChangedEventArgs e)
    {
        var culture = _loc.CurrentCulture;
        if (culture is null)
            return;

        CultureInfo.CurrentCulture = culture;
        CultureInfo.CurrentUICulture = culture;
        PrisaviaSettings.Localization.CurrentCulture = culture;
    }
}
