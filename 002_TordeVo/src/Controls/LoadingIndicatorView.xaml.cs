/*
 * A popup page showing a loading message that tapping the background or pressing back cannot
 * close; the message can be changed from any thread.
 */
using Mopups.Animations;
using Mopups.Pages;

namespace TordeVo.Controls;

public partial class LoadingIndicatorView : PopupPage {
    public LoadingIndicatorView() {
        InitializeComponent();

        CloseWhenBackgroundIsClicked = false;
    }

    public LoadingIndicatorView(string message, string identifier) : this() {
        Identifier = identifier;
        SetMessage(message);
    }

    public string Identifier { get; internal set; } = null!;

    /// <summary>
    /// Off the main thread the label update is queued without awaiting, so it may land after this
    /// returns; a blank message hides the label.
    /// </summary>
    public void SetMessage(string message) {
        if (!MainThread.IsMainThread) {
            _ = MainThread.InvokeOnMainThreadAsync(() => {
                LoadingMessage.Text = message;
                LoadingMessage.IsVisible = !string.IsNullOrWhiteSpace(message);
            });
        } else {
            LoadingMessage.Text = message;
            LoadingMessage.IsVisible = !string.IsNullOrWhiteSpace(message);
        }
    }

    /// <summary>
    /// Returning true marks the back press as handled, keeping the popup open.
    /// </summary>
    protected override bool OnBackButtonPressed() {
        // Do nothing
        return true;
    }
}
