using TordeVo.AppConfig;
using TordeVo.Services;
using Microsoft.Maui.Controls.Shapes;
using Mopups.Pages;
using Sentry;
using System.Text.RegularExpressions;

namespace TordeVo.Controls;

public partial class AlertDialog : PopupPage
{
    /// <summary>
    /// Completed at most once, by Close; callers await it through PopupClosedTask.
    /// </summary>
    private readonly TaskCompletionSource<PopupCloseArgs> _taskCompletionSource = new();
    /// <summary>
    /// Static, so every instance shares it: it is set when a dialog is built and cleared in Close,
    /// even if removing the page throws.
    /// </summary>
    private static bool _isPopupOpen;
    private string _link;
    private PopupResult _result;

    public Task<PopupCloseArgs> PopupClosedTask => _taskCompletionSource.Task;

    public AlertDialog(
        string message,
        string title = "",
        Color? lineColor = null) : this()
    {
        // While another dialog is open, a warning is captured and this instance keeps the state
        // left by the private constructor, with no message, title or line color set.
        if (_isPopupOpen)
        {
            SentrySdk.CaptureMessage("Tentativa de abrir AlertDialog com um já aberto.", SentryLevel.Warning);
            return;
        }
        _isPopupOpen = true;

        SetMessage(message, title);

        Line.BackgroundColor = lineColor ?? PrisaviaSettings.AppColors.Color4;
    }

    private AlertDialog()
    {
        InitializeComponent();

        // On WinUI the main page width is used instead of the stored screen width, and the popup
        // takes 80% of it; a width of 1000 gives 800.
        double width = DeviceInfo.Platform == DevicePlatform.WinUI
            ? Application.Current.MainPage.Width
            : PrisaviaSettings.DeviceInfo.ScreenWidth;

        Popup.WidthRequest = width * 0.8;

        Scroll.MaximumHeightRequest = PrisaviaSettings.DeviceInfo.ScreenHeight * 0.8;

        // The dialog is dismissed only by the button, the back key or a link.
        CloseWhenBackgroundIsClicked = false;
    }

    public void SetMessage(string message, string title)
    {
        message = ProcessString(message);

        // Label updates must run on the UI thread, so calls from other threads are marshalled
        // there and not awaited.
        if (!MainThread.IsMainThread)
        {
            MainThread.InvokeOnMainThreadAsync(() => ConfigureUI(message, title));
        }
        else
        {
            ConfigureUI(message, title);
        }
    }

    private void ConfigureUI(string message, string title)
    {
        TitleLabel.IsVisible = !string.IsNullOrWhiteSpace(title);
        TitleLabel.Text = title;

        if (message.Contains("<a href="))
        {
            ConfirmationMessage.IsVisible = false;
            FormattedMessageLabel.IsVisible = true;

            // ProcessString turned newlines into <br/>, but spans need real newlines, so they are
            // restored here.
            message = message.Replace("<br/>", "\n");

            var formattedText = new FormattedString();
            int lastIndex = 0;
            // Only single-quoted href attributes with non-empty link text match; tags in any other
            // form stay as literal text.
            var regex = new Regex(@"<a href='([^']+)'>([^<]+)</a>");

            foreach (Match match in regex.Matches(message))
            {
                string link = match.Groups[1].Value;
                string linkText = match.Groups[2].Value;
                int index = match.Index;

                // Text between matches becomes plain spans. For "Hi <a href='x'>go</a>!" the match
                // is at index 3, so "Hi " is added, lastIndex becomes 3 plus the match length, and
                // "!" is added after the loop.
                if (index > lastIndex)
                {
                    string beforeText = message.Substring(lastIndex, index - lastIndex);
                    formattedText.Spans.Add(new Span { Text = beforeText });
                }

                var linkSpan = new Span
                {
                    Text = linkText,
                    TextColor = Colors.Blue,
                    TextDecorations = TextDecorations.Underline
                };

                if (link.StartsWith("app://"))
                {
                    linkSpan.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() => CloseOnLinkClick(link))
                    });
                }
                else
                {
                    linkSpan.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(async () => await Launcher.OpenAsync(link))
                    });
                }

                formattedText.Spans.Add(linkSpan);

                lastIndex = index + match.Length;
            }

            if (lastIndex < message.Length)
            {
                string remainingText = message.Substring(lastIndex);
                formattedText.Spans.Add(new Span { Text = remainingText });
            }

            FormattedMessageLabel.FormattedText = formattedText;
        }
        else
        {
            ConfirmationMessage.DisableLinkProcessing = true;
            ConfirmationMessage.IsVisible = true;
            FormattedMessageLabel.IsVisible = false;

            ConfirmationMessage.Text = message;
            // The top margin is 10 only when there is no title, so the text does not touch the
            // popup edge.
            ConfirmationMessage.Margin = new Thickness(10, TitleLabel.IsVisible ? 0 : 10, 10, 15);

            // Any href in this plain path routes navigation through CloseOnLinkClick.
            if (message.Contains("href"))
            {
                ConfirmationMessage.BeforeNavigating = CloseOnLinkClick;
            }
        }
    }

    private void CloseOnLinkClick(string link)
    {
        if (!MainThread.IsMainThread)
        {
            MainThread.InvokeOnMainThreadAsync(async () =>
            {
                await Close(PopupResult.LinkClick, link);
            });
            return;
        }

        Close(PopupResult.LinkClick, link);
    }

    private string ProcessString(string message)
    {
        // Null or blank messages pass through unchanged.
        if (string.IsNullOrWhiteSpace(message))
            return message;

        return message.Replace("\n", "<br/>");
    }

    protected override bool OnBackButtonPressed()
    {
        MainThread.InvokeOnMainThreadAsync(() => Close(PopupResult.Null, ""));
        // Returning true marks the back press as handled, and the dialog then closes itself with a
        // Null result.
        return true;
    }

    private void ButtonYes_Clicked(object sender, EventArgs e) => Close(PopupResult.Yes, "");
    /// <summary>
    /// The empty body replaces the base implementation, so the base behaviour does not run.
    /// </summary>
    protected override void OnDisappearingAnimationEnd() { }

    private async Task Close(PopupResult result, string link = "")
    {
        _result = result;

        // Calls after completion do nothing, so repeated taps don't remove the page twice.
        if (_taskCompletionSource.Task.IsCompleted) return;

        try
        {
            await Mopups.Services.MopupService.Instance.RemovePageAsync(this);
        }
        finally
        {
            _isPopupOpen = false;
        }

        // Checked again because another Close may have finished while the removal was awaited.
        if (_taskCompletionSource.Task.IsCompleted) return;

        try
        {
            // An InvalidOperationException from a result that is already set is ignored; other
            // errors are sent to analytics.
            _taskCompletionSource.SetResult(new PopupCloseArgs { Result = _result, Link = link });
        }
        catch(InvalidOperationException) { }
        catch (Exception ex)
        {
            AnalyticsService.Instance.TrackException(ex);
        }
    }
}
