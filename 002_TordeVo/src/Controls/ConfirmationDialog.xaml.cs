/*
 * A modal Yes/No popup that shows an optional title and a message rendered as markup, and reports
 * how it was closed through a task. The constructor sizes the popup and fills the labels. Each
 * time the popup appears, a fresh completion source is created. A button tap or a clicked link
 * calls Close, which removes the page and then completes that source with the result and any link.
 * The task should therefore be read only after the popup has appeared.
 */
using CommunityToolkit.Maui.Converters;
using TordeVo.AppConfig;
using TordeVo.Helpers;
using TordeVo.Services;
using Mopups.Pages;
using Mopups.Services;
using DevicePlatform = Microsoft.Maui.Devices.DevicePlatform;

namespace TordeVo.Controls;

public partial class ConfirmationDialog : PopupPage
{
    /// <summary>
    /// Returns the current showing's task; a later appearance replaces the source.
    /// </summary>
    public Task<PopupCloseArgs> PopupClosedTask => _taskCompletionSource.Task;
    
    private TaskCompletionSource<PopupCloseArgs> _taskCompletionSource;
    
    private PopupResult _result;

    /// <summary>
    /// Blocks a second Close while the awaited removal is still in progress.
    /// </summary>
    private bool _isClosing;
    
    public ConfirmationDialog(string message, string title = "") : this()
    {
        SetMessage(message, title);
    }

    ConfirmationDialog()
    {
        InitializeComponent();
        
        // Width is 80% of the main page width on WinUI and 80% of the stored screen width
        // elsewhere, so 1000 becomes 800.
        Popup.WidthRequest = (DeviceInfo.Platform == DevicePlatform.WinUI ? Microsoft.Maui.Controls.Application.Current.MainPage.Width : PrisaviaSettings.DeviceInfo.ScreenWidth) * 0.8;
        
        CloseWhenBackgroundIsClicked = false;
        
        NavigatedTo += ConfirmationDialog_NavigatedTo;
        NavigatedFrom += ConfirmationDialog_NavigatedFrom;
    }

    void ConfirmationDialog_NavigatedFrom(object sender, NavigatedFromEventArgs e)
    {
    }

    void ConfirmationDialog_NavigatedTo(object sender, NavigatedToEventArgs e)
    {
    }
    
    public void SetMessage(string message, string title)
    {
        message = ProcessString(message);
        
        // Label changes are marshalled to the main thread. That call isn't awaited, so off-thread
        // callers return before the UI updates.
        if (!MainThread.IsMainThread)
        {
            MainThread.InvokeOnMainThreadAsync(() => { ConfigureUI(message, title); });
        }
        else
        {
            ConfigureUI(message, title);
        }
    }
    
    void ConfigureUI(string message, string title)
    {
        ConfirmationMessage.DisableLinkProcessing = true;
        ConfirmationMessage.IsVisible = !string.IsNullOrWhiteSpace(message);
        ConfirmationMessage.Text = message;

        TitleLabel.IsVisible = !string.IsNullOrWhiteSpace(title);
        TitleLabel.Text = title;

        // The top margin is 0 under a visible title and 10 without one.
        ConfirmationMessage.Margin = new Thickness(10, TitleLabel.IsVisible ? 0 : 10, 10, 15);

        // Link clicks close the popup only when the message contains "href".
        if (message != null && message.Contains("href"))
        {
            ConfirmationMessage.BeforeNavigating = CloseOnLinkClick;
        }
    }

    void CloseOnLinkClick(string link)
    {
        if (!MainThread.IsMainThread)
        {
            MainThread.InvokeOnMainThreadAsync(() => { Close(PopupResult.LinkClick, link); });

            return;
        }
        
        Close(PopupResult.LinkClick, link);
    }

    string ProcessString(string message)
    {
        // Null or blank input is returned unchanged; otherwise "a\nb" becomes "a<br/>b".
        if (string.IsNullOrWhiteSpace(message))
        {
            return message;
        }
        
        return message.Replace("\n", "<br/>");
    }

    protected override Task OnAppearingAnimationEndAsync()
    {
        return Task.CompletedTask;
    }

    protected override Task OnDisappearingAnimationBeginAsync()
    {
        return Task.CompletedTask;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        // A new source and a cleared flag let a reshown popup report again.
        _taskCompletionSource = new TaskCompletionSource<PopupCloseArgs>();
        _isClosing = false;
    }

    protected override bool OnBackButtonPressed()
    {
        // Returning true swallows the back button, so only the buttons or a link close the popup.
        return true;
    }

    private void ButtonYes_Clicked(object sender, EventArgs e)
    {
        Close(PopupResult.Yes, "");
    }

    private void ButtonNo_Clicked(object sender, EventArgs e)
    {
        Close(PopupResult.No, "");
    }
    
    protected override void OnDisappearingAnimationEnd()
    {
    }

    async Task Close(PopupResult result, string link = "")
    {
        _result = result;

        // Only the first answer is reported. Later taps find the popup closing or closed and do nothing.
        if (!_taskCompletionSource.Task.IsCompleted && !_isClosing)
        {
            _isClosing = true;
            // The page is removed before the result is set, so awaiting callers resume after the
            // popup is gone.
            await MopupService.Instance.RemovePageAsync(this);
            
            try
            {
                _taskCompletionSource.SetResult(new PopupCloseArgs()
                {
                    Result = result,
                    Link = link
                });
            }
            catch (InvalidOperationException)
            {
            }
            catch (Exception exc)
            {
                // Other errors from SetResult are logged to analytics and not rethrown.
                AnalyticsService.Instance.TrackException(exc);
            }
        }
    }
}
