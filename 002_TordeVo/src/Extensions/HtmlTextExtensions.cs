using TordeVo.AppConfig;

namespace TordeVo.Extensions;

/// <summary>
/// Text in the app's colours for the HTML the dialogs show.
/// </summary>
public static class HtmlTextExtensions
{
    public static string ToHtmlGreen(this string text) => $"<font color='{PrisaviaSettings.AppColors.PrisaviaGreen.ToHtmlColor()}'>{text}</font>";

    public static string ToHtmlGreenDark(this string text) => $"<font color='{PrisaviaSettings.AppColors.PrisaviaGreenDark.ToHtmlColor()}'>{text}</font>";

    public static string ToHtmlRed(this string text) => $"<font color='{PrisaviaSettings.AppColors.PrisaviaRed.ToHtmlColor()}'>{text}</font>";
}
