/*
 * Reads translated strings at run time through one shared ResourceManager. Each static property
 * asks for the resource whose key equals its own name, in the culture held by Culture. The manager
 * finds the strings by base name among this assembly's embedded resources, so the base name must
 * match the resources' namespace and file name.
 */
using System.Globalization;
using System.Resources;

namespace TordeVo.Resources.Languages;

/// <summary>
/// Strongly-typed access to AppResources.resx (pt-BR, neutral) and AppResources.es.resx (es-AR).
/// </summary>
public class AppResources
{
    public static ResourceManager ResourceManager { get; } = new("TordeVo.Resources.Languages.AppResources", typeof(AppResources).Assembly);

    /// <summary>
    /// Null until assigned; with a null culture, ResourceManager uses the current UI culture.
    /// PoppinsPickerWithLabel reads the same value.
    /// </summary>
    public static CultureInfo Culture { get; set; }

    /// <summary>
    /// nameof keeps each key in step with its property name; a missing key makes the getter return
    /// null rather than throw.
    /// </summary>
    public static string ConfirmChangesTapButtonQuestionFormat => ResourceManager.GetString(nameof(ConfirmChangesTapButtonQuestionFormat), Culture);
    public static string ConfirmGenericButtonText => ResourceManager.GetString(nameof(ConfirmGenericButtonText), Culture);
    public static string InvalidTimeForCurrentDateFormat => ResourceManager.GetString(nameof(InvalidTimeForCurrentDateFormat), Culture);
    public static string MonthJanuary => ResourceManager.GetString(nameof(MonthJanuary), Culture);
    public static string MonthFebruary => ResourceManager.GetString(nameof(MonthFebruary), Culture);
    public static string MonthMarch => ResourceManager.GetString(nameof(MonthMarch), Culture);
    public static string MonthApril => ResourceManager.GetString(nameof(MonthApril), Culture);
    public static string MonthMay => ResourceManager.GetString(nameof(MonthMay), Culture);
    public static string MonthJune => ResourceManager.GetString(nameof(MonthJune), Culture);
    public static string MonthJuly => ResourceManager.GetString(nameof(MonthJuly), Culture);
    public static string MonthAugust => ResourceManager.GetString(nameof(MonthAugust), Culture);
    public static string MonthSeptember => ResourceManager.GetString(nameof(MonthSeptember), Culture);
    public static string MonthOctober => ResourceManager.GetString(nameof(MonthOctober), Culture);
    public static string MonthNovember => ResourceManager.GetString(nameof(MonthNovember), Culture);
    public static string MonthDecember => ResourceManager.GetString(nameof(MonthDecember), Culture);
}
