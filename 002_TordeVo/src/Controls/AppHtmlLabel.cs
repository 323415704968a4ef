using TordeVo.AppConfig;
using TordeVo.Services;

namespace TordeVo.Controls;

public class AbstractHtmlLabel : Label
{
	public AbstractHtmlLabel()
	{

	}
}

public class AppHtmlLabel : Label
{
	public event EventHandler<WebNavigatingEventArgs> Navigating;

	public Action<string> BeforeNavigating { get; set; }

	public event EventHandler<WebNavigatingEventArgs> Navigated;

	public bool DisableLinkProcessing { get; set; }

	public AppHtmlLabel()
	{
		// It doesn't work if we don't explicitly set this
		TextType = Microsoft.Maui.TextType.Html;

		// This is the color our HTML text is rendered in
		TextColor = PrisaviaSettings.AppColors.ForegroundColor;

		HorizontalOptions = LayoutOptions.Center;
		HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Center;
	}

	// This is where you can Handle what happens when a link is clicked
	public void NavigateToLink(string url)
	{
		// BeforeNavigating sees every URL, even when link processing is disabled.
		if(BeforeNavigating != null)
		{
			BeforeNavigating(url);
		}

		// With DisableLinkProcessing set, only the callback gets the URL and LinkProcessor is
		// never called.
		if (!DisableLinkProcessing)
			LinkProcessor.Publish(url);
	}
}
