/*
 * Shows a popup that displays either a web page or an HTML string, with an optional title and one
 * accept button, and reports how it was dismissed through a task. The constructor picks the
 * source, wires navigation handlers and keeps the accept button disabled until content is ready.
 * Each appearance creates a fresh completion source, which the accept, back and tap handlers
 * complete once with Yes or Null.
 */
using TordeVo.AppConfig;
using TordeVo.Common.Extensions;
using Microsoft.Maui.Controls.Shapes;
using Mopups.Animations;
using Mopups.Enums;
using Mopups.Pages;
using Mopups.Services;

namespace TordeVo.Controls;

public partial class WebViewDialog : PopupPage
{
    private readonly string _url;
    private TaskCompletionSource<PopupResult> _taskCompletionSource;
    private bool _hasFirstLoaded;
    private readonly string _htmlContent;

    public Task<PopupResult> PopupClosedTask => _taskCompletionSource.Task;

    /// <summary>
    /// Url da página que será exibida
    /// </summary>
    /// <param name="urlOrHtml">Url ou Html que será exibida</param>
    /// <param name="title">Titulo que ficará no topo da página</param>
    /// <param name="acceptText">Texto do botão de aceitar que ficará na parte inferior</param>
    public WebViewDialog(string urlOrHtml, string title = "", string acceptText = "Ok",
        bool enableOkCommandWhenScrollToEnd = false, Color lineColor = null)
    {
        // Any string beginning with "http" (https included) is treated as a URL and anything else
        // as HTML, so only one of the two fields is set.
        if (urlOrHtml.StartsWith("http"))
        {
            _url = urlOrHtml;
        }
        else
        {
            _htmlContent = urlOrHtml;
        }

        enableOkCommandWhenScrollToEnd = false;

        InitializeComponent();

        ButtonOk.IsEnabled = false;

        Loading.IsVisible = true;
        SetTitle(title, acceptText);

        // FIX: IOS não esta clicando no ok, pois a aba fecha, faz nao passar pro ok sendo assim implementado com botoes e close when background false
        CloseWhenBackgroundIsClicked = false;

        if (enableOkCommandWhenScrollToEnd)
        {
            ButtonOk.IsEnabled = false;
        }

        // This handler runs after every completed navigation, not only the first, and re-enables
        // the accept button each time.
        WebView.Navigated += (sender, e) =>
        {
            _hasFirstLoaded = true;
            Loading.IsVisible = false;
            ButtonOk.IsEnabled = true;
        };

        WebView.Navigating += (sender, e) =>
        {
            // Non-http schemes and the dialog's own URL load inside the view.
            if (!e.Url.StartsWith("http") || e.Url == _url)
            {
                return;
            }

            if (!_hasFirstLoaded || (_url.HasValue() && e.Url.StartsWith(_url)))
            {
                return;
            }

            e.Cancel = true;

            Browser.OpenAsync(e.Url, BrowserLaunchMode.External);
        };

        WebViewSource source = null;
        if (_url.HasValue())
        {
            source = new UrlWebViewSource { Url = _url };
        }
        else
        {
            source = new HtmlWebViewSource { Html = _htmlContent };
        }

        // The source is set on the main thread, and the constructor dispatches to it when running
        // on another thread.
        if (!MainThread.IsMainThread)
        {
            MainThread.InvokeOnMainThreadAsync(() => WebView.Source = source);
        }
        else
        {
            WebView.Source = source;
        }
        
        // For HTML content the dialog is marked ready at once, without waiting for Navigated.
        if (!_htmlContent.HasValue())
        {
            return;
        }
        _hasFirstLoaded = true;
        Loading.IsVisible = false;
        ButtonOk.IsEnabled = true;
    }

    public void SetTitle(string title, string acceptText)
    {
        if (!MainThread.IsMainThread)
        {
            MainThread.InvokeOnMainThreadAsync(() =>
            {
                TitleLabel.IsVisible = title.HasValue();
                TitleLabel.Text = title;
                ButtonOk.Text = acceptText;
            });
        }
        else
        {
            TitleLabel.IsVisible = title.HasValue();
            TitleLabel.Text = title;
            ButtonOk.Text = acceptText;
        }
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // PopupClosedTask reads this field, so it is null until the popup first appears.
        _taskCompletionSource = new TaskCompletionSource<PopupResult>();
    }

    protected override bool OnBackButtonPressed()
    {
        // The IsCompleted check lets only the first of back, accept or tap complete the task, so
        // later presses do nothing.
        if (_taskCompletionSource.Task.IsCompleted == false)
        {
            Close();
            _taskCompletionSource.SetResult(PopupResult.Null);
        }

        // Returning true keeps the platform from popping the dialog a second time after Close.
        return true;
    }

    private void ButtonYes_Clicked(object sender, EventArgs e)
    {
        if (_taskCompletionSource.Task.IsCompleted == false)
        {
            Close();
            _taskCompletionSource.SetResult(PopupResult.Yes);
        }
    }

    async Task Close() => await MopupService.Instance.RemovePageAsync(this);

    private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
    {
        if (_taskCompletionSource.Task.IsCompleted == false)
        {
            Close();
            _taskCompletionSource.SetResult(PopupResult.Null);
        }
    }
}
