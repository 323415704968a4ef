/*
 * Web view that starts fully transparent and fades in over 250 ms once a navigation completes.
 */
namespace TordeVo.Controls
{
	public class AppWebView : WebView
	{
		public AppWebView()
		{
			Opacity = 0;
			IsVisible = true;
			Navigated += AppWebView_Navigated;
		}

		private async void AppWebView_Navigated(object sender, WebNavigatedEventArgs e)
		{
			await this.FadeTo(1, 250);
			// Detaching after the first fade means later navigations don't run the animation
			// again.
			Navigated -= AppWebView_Navigated;
		}
	}
}
