using Newtonsoft.Json;
using Prism.Ioc;
using Prism.Navigation;
using TordeVo.Helpers;
using TordeVo.AppConfig;
using TordeVo.Common.Extensions;
using TordeVo.Models.GeneralApiModels;

namespace TordeVo.AppBuilders;

public static class PrismAppStart
{
    /// <summary>
    /// First run shows the onboarding; a stored, still valid session goes straight to the start
    /// page; anything else goes to login.
    /// </summary>
    public static async Task OnAppStart(IContainerProvider container, INavigationService navigationService)
    {
        // Created once so it follows every culture change for the app's lifetime.
        container.Resolve<CultureObserver>();

        if (PrisaviaSettings.IsFirstRun)
        {
            await navigationService.NavigateAsync("/OnBoardingPage");
            return;
        }

        var userJson = PrisaviaSettings.User.CurrentUserJsonData;
        if (PrisaviaSettings.Auth.IsTokenValid && userJson.HasValue())
        {
            PrisaviaSettings.User.SetCurrent(JsonConvert.DeserializeObject<UserModel>(userJson), false);
            await AppUtils.GoToStart(navigationService);
            return;
        }

        await AppUtils.GoToLogin(navigationService);
    }
}
