/*
 * Font sizes held in public mutable fields, which are 0 until assigned. Each has a string form
 * formatted with the invariant culture, so 14.5 reads "14.5" even under a comma-decimal locale.
 */
namespace TordeVo.AppConfig;

public static class FontSizes
{
    public static double Micro;
    public static string MicroString => Micro.ToString(System.Globalization.CultureInfo.InvariantCulture);

    public static double Small;
    public static string SmallString => Small.ToString(System.Globalization.CultureInfo.InvariantCulture);

    public static double Normal;
    public static string NormalString => Normal.ToString(System.Globalization.CultureInfo.InvariantCulture);

    public static double Extra;
    public static string ExtraString => Extra.ToString(System.Globalization.CultureInfo.InvariantCulture);

    public static double Big;
    public static string BigString => Big.ToString(System.Globalization.CultureInfo.InvariantCulture);
}
