/*
 * Signs the user in with the typed name and password, or with the stored credentials when the page
 * opens. Initialize starts that automatic login unless "DoNotAutoStart" is set or no credentials
 * are stored, and it marks the attempt as automatic. The Login command and outside callers all go
 * through ExecuteLogin. After a successful sign-in it publishes UserLoggedInEvent, runs
 * AppUtils.AfterLogin and, when asked, goes to the start page.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using LocalizationResourceManager.Maui;
using Prism.Navigation;
using TordeVo.AppConfig;
using TordeVo.Common.Extensions;
using TordeVo.Extensions;
using TordeVo.Services;
using TordeVo.Services.ApiConnection.Interfaces;
using TordeVo.Services.Interfaces;

namespace TordeVo.ViewModels.Auth;

public partial class LoginPageViewModel : ViewModelBase
{
    private readonly IApiServices _apiServices;
    private readonly IPushTokenService _pushTokenService;
    private readonly ISupportService _supportService;
    private readonly ILocalizationResourceManager _loc;

    [ObservableProperty]
    private string _userName;
    [ObservableProperty]
    private string _password;

    public LoginPageViewModel(INavigationService navigationService, IApiServices apiServices, IPushTokenService pushTokenService,
                              ISupportService supportService, ILocalizationResourceManager loc) : base(navigationService)
    {
        _apiServices = apiServices;
        _pushTokenService = pushTokenService;
        _supportService = supportService;
        _loc = loc;
    }

    /// <summary>
    /// Coming from a logout or a session that expired, "DoNotAutoStart" keeps the stored
    /// credentials from logging in again by themselves.
    /// </summary>
    public override async void Initialize(INavigationParameters parameters)
    {
        base.Initialize(parameters);

        var doNotAutoStart = parameters.GetValueCaseInsensitive<bool>("DoNotAutoStart");
        if (doNotAutoStart || !PrisaviaSettings.Auth.HasCredentials)
            return;

        // ExecuteLogin clears this flag once SignIn returns.
        PrisaviaSettings.Auth.IsAutoStart = true;
        UserName = PrisaviaSettings.User.UserName;
        Password = PrisaviaSettings.User.Password;
        await ExecuteLogin(true);
    }

    [RelayCommand]
    private Task Login() => ExecuteLogin(true);

    [RelayCommand]
    private Task GoToForgotPassword() => NavigationService.NavigateExAsync("ForgotPasswordPage");

    [RelayCommand]
    private Task GoToRegister() => NavigationService.NavigateExAsync("RegisterBasicPage");

    [RelayCommand]
    private Task NeedHelp() => _supportService.OpenWhatsappSupportAsync();

    /// <summary>
    /// Logs in with UserName and Password. With goToStart the user is told of a failure and taken
    /// to the start page on success; without it (the silent re-login after a 401) only the result
    /// is returned.
    /// </summary>
    public async Task<bool> ExecuteLogin(bool goToStart)
    {
        // A missing name or password fails before any network call and shows the same message as a
        // rejected sign-in.
        if (!UserName.HasValue() || !Password.HasValue())
        {
            if (goToStart)
                await AppDialogService.ShowErrorAsync(_loc["LoginFailedMessage"]);
            return false;
        }

        // Only the user name is trimmed; the password is sent exactly as typed.
        var success = await _apiServices.SignIn(UserName.Trim(), Password);
        PrisaviaSettings.Auth.IsAutoStart = false;

        if (!success)
        {
            if (goToStart)
                await AppDialogService.ShowErrorAsync(_loc["LoginFailedMessage"]);
            return false;
        }

        // The event is published before AfterLogin runs, so listeners learn of the login before
        // that follow-up work is done.
        AppUtils.PublishEvent<UserLoggedInEvent, bool>(true);
        await AppUtils.AfterLogin(_apiServices, _pushTokenService);

        if (goToStart)
            await AppUtils.GoToStart(NavigationService);

        return true;
    }
}
