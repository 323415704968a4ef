/*
 * Shows a loading indicator until the web view finishes its first navigation, then hides it.
 */
using TordeVo.Controls;

namespace TordeVo.Views.Register;

public partial class TermsOfUsePage : AppContentPage
{
	public TermsOfUsePage()
	{
		InitializeComponent();

		LoadingIndicator.IsVisible = true;

		WebView.Navigated += WebView_Navigated;
	}

	private void WebView_Navigated(object? sender, WebNavigatedEventArgs e)
	{
		// Unhooking makes this run once, so later navigations leave the indicator alone.
		WebView.Navigated -= WebView_Navigated;

		LoadingIndicator.IsVisible = false;
	}
}
