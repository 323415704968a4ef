/*
 * Page whose constructor only builds the UI declared in its XAML.
 */
using TordeVo.Controls;
using TordeVo.Views.User;

namespace TordeVo.Views.User;

public partial class UserAccountDetailsPage : AppContentPage
{
	public UserAccountDetailsPage()
	{
		InitializeComponent();
	}
}
