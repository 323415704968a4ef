/*
 * Builds the chat list page by loading its XAML markup in the constructor.
 */
using TordeVo.Controls;

namespace TordeVo.Views.Chat;

public partial class ChatListPage : AppContentPage
{
	public ChatListPage()
	{
		InitializeComponent();
	}
}
