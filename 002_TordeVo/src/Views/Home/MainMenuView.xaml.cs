using TordeVo.ViewModels.Home;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific;

using TordeVo.Common.Extensions;
using Prism.Ioc;

namespace TordeVo.Views.Home;

public partial class MainMenuView : ContentView
{
    public MainMenuView()
	{
		InitializeComponent();

        // Keeps content clear of the iOS notch and home indicator.
#if IOS
        On<iOS>().SetUseSafeArea(true);
#endif

        var viewModel = ContainerLocator.Container.Resolve<HomePageViewModel>();

        // Set after InitializeComponent so bindings in the loaded XAML resolve against the shared
        // home-page view model.
        BindingContext = viewModel;
    }
}
