/*
 * Code-behind for a password-change page. Tapping an icon toggles masking of the Entry in the same
 * Grid, and the update button runs the view model's ExecuteCommand after unfocusing entries on
 * iOS.
 */
using TordeVo.ViewModels.User;

namespace TordeVo.Views.User;

public partial class UserChangePasswordPage
{
    public UserChangePasswordPage()
    {
        InitializeComponent();
    }

    private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
    {
        if (sender is not View { Parent: Grid parentGrid })
            return;

        // Only the first Entry in the tapped view's parent Grid is toggled.
        var entry = parentGrid.Children.FirstOrDefault(x => x is Entry) as Entry;
        if (entry == null)
            return;

        entry.IsPassword = !entry.IsPassword;
        // Keeps the cursor at the end of the text; null text puts it at 0.
        entry.CursorPosition = entry.Text?.Length ?? 0;

        if (sender is Label label)
            label.Text = entry.IsPassword ? "\uf06e" : "\uf070";
    }
    
    private void UnfocusAllEntries()
    {
        // Entries are unfocused only on iOS.
        if (DeviceInfo.Platform != DevicePlatform.iOS)
            return;

        CurrentPasswordEntry?.Unfocus();
        NewPasswordEntry?.Unfocus();
        ConfirmPasswordEntry?.Unfocus();
    }

    private void OnUpdateClicked(object sender, EventArgs e)
    {
        UnfocusAllEntries();
        if (BindingContext is not UserChangePasswordPageViewModel viewModel) return;
        if (!viewModel.ExecuteCommand.CanExecute(null)) return;

        viewModel.ExecuteCommand.Execute(null);
    }
}
