/*
 * HTML label that cancels its own link navigation. The Navigating handler hands the URL to
 * BeforeNavigating, then to LinkProcessor.Publish unless DisableLinkProcessing is set.
 */
using TordeVo.AppConfig;
using TordeVo.Services;

namespace TordeVo.Controls;

public class AppHtmlLabelEx : AbstractHtmlLabelEx
{
	public bool DisableLinkProcessing { get; set; }
	public Action<string> BeforeNavigating { get; set; }

	public AppHtmlLabelEx()
	{

		// It doesn't work if we don't explicitly set this
		TextType = TextType.Html;
		
		Navigating += AppHtmlLabel_Navigating;
		Navigated += AppHtmlLabel_Navigated;
	}

	private void AppHtmlLabel_Navigated(object sender, WebNavigatingEventArgs e)
	{
		
	}

	private void AppHtmlLabel_Navigating(object sender, WebNavigatingEventArgs e)
	{
		// The navigation is cancelled before the callback runs. BeforeNavigating still runs when
		// link processing is disabled.
		e.Cancel = true;
		BeforeNavigating?.Invoke(e.Url);
		if (!DisableLinkProcessing)
			LinkProcessor.Publish(e.Url);
	}
}

public class AbstractHtmlLabelEx : Label
{
	public event EventHandler<WebNavigatingEventArgs> Navigating;
	public event EventHandler<WebNavigatingEventArgs> Navigated;
}
