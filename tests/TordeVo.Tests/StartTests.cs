using DryIoc;
using Prism.Ioc;
using PhoneHost;
using Prism.Navigation;
using TordeVo.AppBuilders;
using TordeVo.AppConfig;
using TordeVo.ViewModels.Auth;
using TordeVo.Views.Auth;

namespace TordeVo.Tests;

[Collection("app")]
public class StartTests(AppFixture app)
{
    [Fact]
    public async Task First_run_shows_onboarding_whose_cards_and_login_work()
    {
        await UiThread.Enter();
        // No session kept: tests that ran before may have logged in, and the login would resume theirs.
        (PrisaviaSettings.Auth.TokenValidUntil, PrisaviaSettings.User.Password) = (DateTime.MinValue, null);
        var onboarding = Assert.IsType<OnBoardingPage>(app.FirstPage);
        var viewModel = Assert.IsType<OnBoardingViewModel>(onboarding.BindingContext);
        await AppFixture.WaitFor(() => viewModel.Steps);

        viewModel.GoToNextCardCommand.Execute(null);
        Assert.Same(viewModel.Steps[1], viewModel.SelectedStep);

        await viewModel.GoToLoginCommand.ExecuteAsync(null);
        Assert.IsType<LoginPageViewModel>((await AppFixture.WaitFor(() => AppFixture.CurrentPage as LoginPage)).BindingContext);
        Assert.False(PrisaviaSettings.IsFirstRun);

        // A second start, first run over and no session kept, opens the login.
        var container = AppFixture.Container.Resolve<IContainerProvider>();
        await PrismAppStart.OnAppStart(container, container.Resolve<INavigationService>());
        Assert.IsType<LoginPage>(AppFixture.CurrentPage);
    }
}
