/*
 * A page deriving from AppContentPage; its constructor only builds the layout declared in the
 * matching XAML.
 */
using TordeVo.Controls;

namespace TordeVo.Views.Home;

public partial class NotificationsPage : AppContentPage
{
	public NotificationsPage()
	{
		InitializeComponent();
	}
}
