/*
 * Reads the Android default locale and makes it the localization manager's current culture. An
 * "en" culture is used when no default locale is available.
 */
using LocalizationResourceManager.Maui;
using System.Globalization;

namespace TordeVo.Helpers;

public static class SystemLocaleHelper
{
    /// <summary>
    /// Only for Android right now
    /// </summary>
    public static class LocaleSync
    {
        public static void TrySyncFromSystem(ILocalizationResourceManager loc)
        {
            var systemCulture = GetCurrentSystemCulture();

            // The culture is assigned only when the names differ, so repeated syncs with an
            // unchanged locale do nothing.
            if (!Equals(loc.CurrentCulture?.Name, systemCulture.Name))
            {
                loc.CurrentCulture = systemCulture;
            }
        }
    }

    public static CultureInfo GetCurrentSystemCulture()
    {
        return new CultureInfo(Java.Util.Locale.Default?.ToLanguageTag() ?? "en");
    }
}
