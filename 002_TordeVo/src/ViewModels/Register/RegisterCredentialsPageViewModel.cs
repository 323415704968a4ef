/*
 * Finishes the register begun on earlier steps. The RegisterModel arrives by navigation in
 * Initialize. GoToNextPage carries it through validation, a register-model check, the e-mail
 * existence check, account creation, sign-in and, for a goalkeeper, creating the goalkeeper
 * record. Then it accepts the terms, publishes the login, runs the after-login steps and makes the
 * success view the navigation root. Each step ends the flow when it fails, so a stop after
 * RegisterUserAsync leaves an account already created on the backend.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using DryIoc;
using FluentValidation;
using LocalizationResourceManager.Maui;
using Prism.Navigation;
using TordeVo.AppConfig;
using TordeVo.Controls;
using TordeVo.Extensions;
using TordeVo.Factories;
using TordeVo.Helpers;
using TordeVo.Services;
using TordeVo.Services.ApiConnection.Interfaces;
using TordeVo.Services.Interfaces;

namespace TordeVo.ViewModels.Register;

/// <summary>
/// The register's last step: e-mail, password, phone and the terms of use; then the account is
/// made, the user logged in and, for a goalkeeper, the goalkeeper made.
/// </summary>
public partial class RegisterCredentialsPageViewModel : ViewModelBase
{
    private readonly IApiServices _apiServices;
    private readonly IConfigurationService _configurationService;
    private readonly IExistenceCheckService _existenceCheckService;
    private readonly IUserRegistrationService _userRegistrationService;
    private readonly IPushTokenService _pushTokenService;
    private readonly UserModelFactory _userModelFactory;
    private readonly ILocalizationResourceManager _loc;
    /// <summary>
    /// Carries the data from the earlier steps; set in Initialize and read throughout GoToNextPage.
    /// </summary>
    private RegisterModel _registerModel;

    [ObservableProperty]
    private string _email;
    [ObservableProperty]
    private string _password;
    [ObservableProperty]
    private string _phone;
    [ObservableProperty]
    private bool _acceptedTermsOfUsage;

    public RegisterCredentialsPageViewModel(INavigationService navigationService, IApiServices apiServices, IConfigurationService configurationService,
                                            IExistenceCheckService existenceCheckService, IUserRegistrationService userRegistrationService,
                                            IPushTokenService pushTokenService, UserModelFactory userModelFactory,
                                            ILocalizationResourceManager loc) : base(navigationService)
    {
        _apiServices = apiServices;
        _configurationService = configurationService;
        _existenceCheckService = existenceCheckService;
        _userRegistrationService = userRegistrationService;
        _pushTokenService = pushTokenService;
        _userModelFactory = userModelFactory;
        _loc = loc;
    }

    public override void Initialize(INavigationParameters parameters)
    {
        base.Initialize(parameters);
        _registerModel = parameters.GetValueOfType<RegisterModel>();
    }

    /// <summary>The terms (the backend's "TermsUseAppWeb" page) are accepted by reading them and tapping accept.</summary>
    [RelayCommand]
    private async Task ShowTermsOfUsage()
    {
        var terms = await _configurationService.GetSettingsByKeyAsync("TermsUseAppWeb");
        if (terms is not { Success: true, Result.Value: { } url })
        {
            await AppDialogService.ShowErrorAsync(terms?.Message);
            return;
        }

        // The popup's answer sets the flag both ways: Yes checks it, and any other answer clears
        // it, even after an earlier acceptance.
        await AppDialogService.ShowWebView(url, _loc["TermsUseTitle"], _loc["AcceptTermsReadAndAgreeLabel"], true,
            result => AcceptedTermsOfUsage = result == PopupResult.Yes);
    }

    [RelayCommand]
    private async Task GoToNextPage()
    {
        if (!await this.IsValid<RegisterCredentialsPageViewModelValidator, RegisterCredentialsPageViewModel>())
            return;

        // Trimmed and lower-cased once, and this form goes to every later call, so the checks, the
        // account and the sign-in all use one spelling.
        var email = Email.Trim().ToLowerInvariant();
        // The register model is checked against the e-mail before the backend existence check; if
        // either fails, the flow ends here.
        if (!await new RegistrationExtensions().ValidateRegisterModelAsync(_registerModel, email)
            || !await _existenceCheckService.CheckEmailExistsAsync(email))
            return;

        // The registration service shows the backend's message itself.
        var userModel = await _userModelFactory.BuildUserModel(_registerModel, email, Password, Phone);
        if (!await _userRegistrationService.RegisterUserAsync(userModel, Password, email))
            return;

        // If this fails, the account already exists; the user sees the login failure message and
        // stays on this page.
        if (!await _apiServices.SignIn(email, Password, newUser: true))
        {
            await AppDialogService.ShowErrorAsync(_loc["LoginFailedMessage"]);
            return;
        }

        // Only a goalkeeper gets the extra record, built from the same register model.
        if (_registerModel.IsGoalkeeper)
        {
            var goalkeeper = await _apiServices.CreateAsync(_userModelFactory.BuildGoalkeeperModel(_registerModel));
            if (!goalkeeper.Success)
            {
                await AppDialogService.ShowErrorAsync(goalkeeper.Message);
                return;
            }

            // The profile loaded at the log-in was made before the goalkeeper.
            await AppUtils.ReloadUserProfile();
        }

        await _apiServices.AcceptTermsOfUseAsync();
        AppUtils.PublishEvent<UserLoggedInEvent, bool>(true);
        await AppUtils.AfterLogin(_apiServices, _pushTokenService);
        // The success view becomes the navigation root, at the end of every successful path.
        await NavigationService.NavigateToRootAsync("RegisterSuccessView");
    }
}

public class RegisterCredentialsPageViewModelValidator : AbstractValidator<RegisterCredentialsPageViewModel>
{
    public RegisterCredentialsPageViewModelValidator()
    {
        var localizer = PrisaviaSettings.Instances.Container.Resolve<ILocalizationResourceManager>();

        // The e-mail is trimmed before the format check, as GoToNextPage trims it; a null e-mail
        // compares unequal to true and fails.
        RuleFor(x => x.Email).Must(email => email?.Trim().IsValidEmail() == true).WithMessage(localizer["ValidationEmailInvalidMessage"]);
        // At least 6 characters; for a null password the lifted comparison gives false.
        RuleFor(x => x.Password).Must(password => password?.Length >= 6).WithMessage(localizer["ValidationPasswordMinLengthMessage"]);
        // A new phone validator comes from the factory for each check.
        RuleFor(x => x.Phone).Must(phone => PhoneValidatorFactory.Create().IsValid(phone)).WithMessage(localizer["ValidationPhoneInvalidMessage"]);
        // Only true passes, and the flag is set only by the terms popup, so the terms must be read
        // and accepted there first.
        RuleFor(x => x.AcceptedTermsOfUsage).Equal(true).WithMessage(localizer["ValidationTermsRequiredMessage"]);
    }
}
