/*
 * Registration page whose tap handler toggles password masking on the first Entry in the tapped
 * view's parent Grid.
 */
using TordeVo.Controls;
using TordeVo.ViewModels.Register;

namespace TordeVo.Views.Register;

public partial class RegisterCredentialsPage : AppContentPage
{
	public RegisterCredentialsPage()
	{
		InitializeComponent();
	}

    private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
    {
        if (((View)sender).Parent is not Grid grid) return;

        var entry = grid.Children.FirstOrDefault(x => x is Entry) as Entry;

        if (entry is null) return;

        entry.IsPassword = !entry.IsPassword;
        // Puts the cursor at the text's end, or 0 when text is null.
        entry.CursorPosition = entry.Text?.Length ?? 0;

        if (sender is Label lbl)
            lbl.Text = entry.IsPassword ? "\uf06e" : "\uf070";
    }
}
