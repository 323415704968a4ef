/*
 * Builds the wallet history page, binding it to the injected view model and adding a toolbar item
 * showing a hamburger-menu image.
 */
using TordeVo.Controls;
using TordeVo.ViewModels.User;

namespace TordeVo.Views.User;

public partial class MyWalletHistoryPage : AppContentPage
{
	public MyWalletHistoryPage(MyWalletHistoryPageViewModel mywallethistorypageviewmodel)
	{
		InitializeComponent();
		BindingContext = mywallethistorypageviewmodel;
        this.ToolbarItems.Add(new AppToolBarItems() { ImageSource = "menu_hamburger.png" });
    }
}
