/*
 * Builds the page from an injected view model, which also becomes its binding context.
 */
using TordeVo.Controls;
using TordeVo.ViewModels.User;

namespace TordeVo.Views.User;

public partial class BlockContractorPage : AppContentPage
{
	public BlockContractorPage(BlockContractorPageViewModel vm) : base(vm)
	{
		// Set before InitializeComponent, so markup bindings start with this view model.
		this.BindingContext = vm;
		InitializeComponent();
	}
}
