using Newtonsoft.Json;
using Prism.Ioc;
using Prism.Navigation;
using TordeVo.Helpers;
using TordeVo.Interfaces;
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

        var userJson = PrisaviaSettings.User.CurrentUserJsonData;
        if (PrisaviaSettings.IsFirstRun)
        {
            await navigationService.NavigateAsync("/OnBoardingPage");
        }
        else if (PrisaviaSettings.Auth.IsTokenValid && userJson.HasValue())
        {
            PrisaviaSettings.User.SetCurrent(JsonConvert.DeserializeObject<UserModel>(userJson), false);
            await AppUtils.GoToStart(navigationService);
        }
        else
        {
            await AppUtils.GoToLogin(navigationService);
        }

        // With the first page up, the store is asked whether an update is out.
        container.Resolve<IAppUpdateService>().CheckForUpdate();
    }
}
