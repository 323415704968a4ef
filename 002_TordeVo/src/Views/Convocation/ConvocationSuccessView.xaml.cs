using Mopups.Pages;
using Mopups.Services;

namespace TordeVo.Views.Convocation;

/// <summary>
/// A popup that waits while an answer is being checked, then tells of the success; closing it runs
/// the caller's action.
/// </summary>
public partial class ConvocationSuccessView : PopupPage
{
    private Action _onClose;

    public ConvocationSuccessView()
    {
        InitializeComponent();
    }

    public void Initialize()
    {
        Waiting.IsVisible = false;
        Success.IsVisible = false;
    }

    public void ShowWaiting() => Waiting.IsVisible = true;

    /// <summary>
    /// The title joins the two words when given, e.g. "Falta" and "pouco!" give "Falta pouco!".
    /// </summary>
    public void SetSuccessText(string text, string falta, string taquase)
    {
        SuccessLabel.Text = text;
        TitleLabel.Text = string.Join(" ", new[] { falta, taquase }.Where(x => x is not null));
    }

    public Task ShowSuccess(Action onClose)
    {
        _onClose = onClose;
        Waiting.IsVisible = false;
        Success.IsVisible = true;
        return Task.CompletedTask;
    }

    private async void Continue_Clicked(object sender, EventArgs e)
    {
        await MopupService.Instance.RemovePageAsync(this);
        _onClose?.Invoke();
    }
}
