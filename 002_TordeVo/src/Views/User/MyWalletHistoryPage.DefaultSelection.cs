/*
 * Builds the wallet history page, binds it to its view model and asks that model for a default
 * selection after loading.
 */
using TordeVo.Controls;
using TordeVo.ViewModels.User;

namespace TordeVo.Views.User;

public partial class MyWalletHistoryPage : AppContentPage
{
	public MyWalletHistoryPage(MyWalletHistoryPageViewModel viewModel)
	{
		InitializeComponent();
		BindingContext = viewModel;

        // Runs on the Loaded event instead of in the constructor, so selection happens once the
        // page is loaded.
        Loaded += async (sender, e) => await viewModel.SetDefaultSelectionAsync();
    }
}
