using System.Globalization;

namespace TordeVo.Helpers;

/// <summary>
/// The app's locale rules: Spanish is any "es" culture, Argentina is the es-AR culture that the
/// language switch sets.
/// </summary>
public static class LocaleHelper
{
    public static bool IsSpanish => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "es";

    public static bool IsArgentinian => CultureInfo.CurrentUICulture.Name == "es-AR";
}
