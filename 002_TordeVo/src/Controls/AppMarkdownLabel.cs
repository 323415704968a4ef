/*
 * SkiaMarkdownLabel preset with the app foreground and green link colours.
 */
using DrawnUi.Maui.Draw;
using TordeVo.AppConfig;

namespace TordeVo.Controls;

public class AppMarkdownLabel : SkiaMarkdownLabel
{
	public AppMarkdownLabel()
	{
		KeepSpacesOnLineBreaks = false;
		TextColor = PrisaviaSettings.AppColors.ForegroundColor;
		LinkColor = PrisaviaSettings.AppColors.PrisaviaGreen;
	}
}
