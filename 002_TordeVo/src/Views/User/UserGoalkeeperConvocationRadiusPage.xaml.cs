/*
 * Hands the page's map control to its view model whenever the binding context changes, then flags
 * the map as loaded.
 */
namespace TordeVo.Views.User;
using TordeVo.ViewModels.User;
using Microsoft.Maui.Controls.Maps;

public partial class UserGoalkeeperConvocationRadiusPage
{
    public UserGoalkeeperConvocationRadiusPage()
	{
		InitializeComponent();
	}

    protected override void OnBindingContextChanged()
    {
        // Any other binding context, including null, is ignored, so nothing is set.
        if (BindingContext is UserGoalkeeperConvocationRadiusPageViewModel vm)
        {
            vm.SetMap(Map);
            vm.IsMapLoaded = true;
        }

        base.OnBindingContextChanged();
    }
}
