/*
 * Shows a confirmation popup that the user closes by swiping to confirm, tapping cancel, pressing
 * back, or tapping a link in the message. A caller builds it with the message, title, confirmation
 * type and cancel text, shows it, then awaits PopupClosedTask for a PopupCloseArgs with the result
 * and any tapped link. OnAppearing creates that task, so it must run before PopupClosedTask is
 * read, and Close completes it.
 */
using TordeVo.AppConfig;
using TordeVo.Services;
using Mopups.Pages;
using Mopups.Services;
using System;
using System.Threading.Tasks;

namespace TordeVo.Controls;

public partial class ConfirmationDragDialog : PopupPage
{
    /// <summary>
    /// Null until OnAppearing runs, so PopupClosedTask and Close rely on the page having appeared
    /// first.
    /// </summary>
    private TaskCompletionSource<PopupCloseArgs> _taskCompletionSource;
    private PopupResult _result;
    private int _swipeOffset;
    private bool _closing;

    public ConfirmationDragDialog(string message, string title, ConfirmationType confirmationType, string cancelActionText) : this()
    {
        SetMessage(message, title, confirmationType, cancelActionText);
    }

    private ConfirmationDragDialog()
    {
        InitializeComponent();

        // On WinUI the width follows the app window, elsewhere the screen; a 1000-unit width gives
        // an 800-unit popup.
        var width = (DeviceInfo.Platform == DevicePlatform.WinUI ? Application.Current.MainPage.Width : PrisaviaSettings.DeviceInfo.ScreenWidth) * 0.8;
        Popup.WidthRequest = width;

        SwipeConfirm.OnConfirm = () => Close(PopupResult.Yes);
        // Background taps do nothing, so the popup closes only through swipe, cancel, back or a
        // link.
        CloseWhenBackgroundIsClicked = false;
    }

    public Task<PopupCloseArgs> PopupClosedTask => _taskCompletionSource.Task;

    public void SetMessage(string message, string title, ConfirmationType confirmationType, string cancelActionText)
    {
        // Newlines become line breaks in the markup, so "a\nb" turns into "a<br/>b"; null or blank
        // messages pass through unchanged.
        message = ProcessString(message);
        AppUtils.RunOnMainThreadIfNeededAsync(() => ConfigureUI(message, title, confirmationType, cancelActionText));
    }

    private void ConfigureUI(string message, string title, ConfirmationType confirmationType, string cancelActionText)
    {
        CancelMessage.Text = cancelActionText;
        SwipeConfirm.ConfirmationType = confirmationType;
        ConfirmationMessage.DisableLinkProcessing = true;
        ConfirmationMessage.IsVisible = !string.IsNullOrWhiteSpace(message);
        ConfirmationMessage.Text = message;
        TitleLabel.IsVisible = !string.IsNullOrWhiteSpace(title);
        TitleLabel.Text = title;
        // The top margin drops to 0 when a title is shown, because the title already sits above
        // the message.
        ConfirmationMessage.Margin = new Thickness(10, TitleLabel.IsVisible ? 0 : 10, 10, 15);

        // Messages with "href" get a handler that closes the popup with LinkClick and the tapped
        // link before navigation.
        if (message?.Contains("href") == true)
            ConfirmationMessage.BeforeNavigating = CloseOnLinkClick;
    }

    private void CloseOnLinkClick(string link)
    {
        if (!MainThread.IsMainThread)
            MainThread.InvokeOnMainThreadAsync(() => Close(PopupResult.LinkClick, link));
        else
            Close(PopupResult.LinkClick, link);
    }

    private string ProcessString(string message)
    {
        if (string.IsNullOrWhiteSpace(message)) return message;
        return message.Replace("\n", "<br/>");
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // A new source on each appearance lets the same instance be shown again and give a fresh
        // task; _closing is reset with it.
        _taskCompletionSource = new TaskCompletionSource<PopupCloseArgs>();
        _closing = false;
    }

    protected override bool OnBackButtonPressed()
    {
        Close(PopupResult.Null);
        // Returning true keeps the platform from popping the dialog a second time after Close has
        // recorded a Null result.
        return true;
    }

    private void ButtonNo_Clicked(object sender, EventArgs e) => Close(PopupResult.No);

    protected override void OnDisappearingAnimationEnd()
    {
    }

    /// <summary>
    /// Only the first call removes the page and sets the result; later calls find the popup closing
    /// or closed and do nothing, so a swipe racing a cancel or link tap yields one outcome.
    /// </summary>
    private async Task Close(PopupResult result, string link = "")
    {
        if (!_closing && !_taskCompletionSource.Task.IsCompleted)
        {
            _closing = true;
            _result = result;
            // The page is removed before the result is set, so awaiters resume only after the
            // popup is gone.
            await MopupService.Instance.RemovePageAsync(this);

            try
            {
                _taskCompletionSource.SetResult(new PopupCloseArgs { Result = _result, Link = link });
            }
            catch (InvalidOperationException)
            {
            }
            catch (Exception e)
            {
                AnalyticsService.Instance.TrackException(e);
            }
        }
    }
}
