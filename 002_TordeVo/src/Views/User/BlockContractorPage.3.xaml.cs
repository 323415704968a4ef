/*
 * Code-behind for a page that tells its view model when the last item of the contractor list
 * becomes visible.
 */
using FFImageLoading.Maui;
using TordeVo.Controls;
using TordeVo.ViewModels.User;
using LocalizationResourceManager.Maui;

namespace TordeVo.Views.User;

public partial class BlockContractorPage : AppContentPage
{
	public BlockContractorPage()
	{
		InitializeComponent();
	}

	private void vlvMe_ItemAppearing(object sender, VirtualListViewItemLocationChangedEventArgs e)
	{
		BlockContractorPageViewmodel viewmodel = (BlockContractorPageViewmodel)this.BindingContext;
		// Fires only for a non-empty list when the item at the last index shows, so with 20
		// contractors that is index 19.
		if (viewmodel.ContractorList.Count > 0 && e.ItemVisibility == VirtualListViewItemVisibility.Visible && e.ItemViewIndex == viewmodel.ContractorList.Count - 1)
		{
			viewmodel.OnListScrolledToBottom();
		}
	}
}
