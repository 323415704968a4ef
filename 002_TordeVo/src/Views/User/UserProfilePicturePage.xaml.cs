/*
 * Page code-behind whose constructor only loads the layout declared in its XAML markup.
 */
using TordeVo.Controls;
using TordeVo.ViewModels.User;

namespace TordeVo.Views.User;

public partial class UserProfilePicturePage : AppContentPage
{
	public UserProfilePicturePage()
	{
		InitializeComponent();
	}
}
