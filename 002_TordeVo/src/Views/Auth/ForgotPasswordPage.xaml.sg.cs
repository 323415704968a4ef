/*
 * Builds a page whose layout comes from its XAML markup.
 */
namespace TordeVo.Views.Auth;

public partial class ForgotPasswordPage : TordeVo.Controls.AppContentPage
{
	public ForgotPasswordPage()
	{
		// Creates the XAML-declared controls, which do not exist before this runs.
		InitializeComponent();
	}
}
