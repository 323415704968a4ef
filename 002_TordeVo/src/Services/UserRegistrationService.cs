/*
 * Registers a new user through the API and, on success, logs a sign-up event and stores the email
 * and password as the saved credentials.
 */
using TordeVo.Services.ApiConnection.Interfaces;
using TordeVo.Services.Interfaces;
using TordeVo.Models.GeneralApiModels;
using TordeVo.AppConfig;
using TordeVo.Services.ApiConnection;

namespace TordeVo.Services;

public class UserRegistrationService : IUserRegistrationService
{
    private readonly IApiServices _apiServices;

    public UserRegistrationService(IApiServices apiServices)
    {
        _apiServices = apiServices;
    }

    public async Task<bool> RegisterUserAsync(UserInboundModel userModel, string password, string email)
    {
        var call = await _apiServices.PostUserAsync(userModel);
        if (call.Success)
        {
            AnalyticsService.Firebase?.LogEvent("sign_up", ("method", "app"));
            PrisaviaSettings.User.Password = password;
            PrisaviaSettings.User.UserName = email;
            return true;
        }
        else
        {
            // On failure the API message, or an empty string when there is none, is shown and
            // false is returned.
            await AppDialogService.ShowErrorAsync(call.Message ?? "");
            return false;
        }
    }
}
