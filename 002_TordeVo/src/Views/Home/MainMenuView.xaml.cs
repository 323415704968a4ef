using TordeVo.Views.Shared;
using TordeVo.ViewModels.Home;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific;

using TordeVo.Common.Extensions;

namespace TordeVo.Views.Home;

public partial class MainMenuView : ContentView
{
    public MainMenuView()
	{
		InitializeComponent();

        // Keeps content clear of the iOS notch and home indicator.
        On<iOS>().SetUseSafeArea(true);

        var viewModel = ServicesLocator.Instance.Resolve<HomePageViewModel>();

        // Set after InitializeComponent so bindings in the loaded XAML resolve against the shared
        // home-page view model.
        BindingContext = viewModel;
    }
}
