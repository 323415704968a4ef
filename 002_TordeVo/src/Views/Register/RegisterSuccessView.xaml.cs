using DryIoc;
using Prism.Navigation;
using TordeVo.AppConfig;

namespace TordeVo.Views.Register;

/// <summary>
/// Says the account is made; the user goes on to the app's start.
/// </summary>
public partial class RegisterSuccessView : ContentPage
{
    public RegisterSuccessView()
    {
        InitializeComponent();
    }

    private async void OnContinueClicked(object sender, EventArgs e)
        => await AppUtils.GoToStart(PrisaviaSettings.Instances.Container.Resolve<INavigationService>());
}
