/*
 * Requests a password reset for an account named by e-mail or CPF: the typed text is sorted into
 * one of the two, sent to the API, and on success the user is told and taken back to the previous
 * page.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using LocalizationResourceManager.Maui;
using Prism.Navigation;
using TordeVo.Common.Extensions;
using TordeVo.Helpers;
using TordeVo.Services;
using TordeVo.Services.ApiConnection.Interfaces;

namespace TordeVo.ViewModels.Auth;

public partial class ForgotPasswordPageViewModel : ViewModelBase
{
    private readonly IApiServices _apiServices;
    private readonly ILocalizationResourceManager _loc;

    [ObservableProperty]
    private string _emailOrCpf;

    public ForgotPasswordPageViewModel(INavigationService navigationService, IApiServices apiServices, ILocalizationResourceManager loc)
        : base(navigationService)
    {
        _apiServices = apiServices;
        _loc = loc;
    }

    /// <summary>
    /// Asks for a new password for the account of the e-mail or the CPF typed, then goes back to
    /// the login.
    /// </summary>
    [RelayCommand]
    private async Task Login()
    {
        var value = EmailOrCpf?.Trim();
        string email = null, cpf = null;
        // The e-mail test comes first; otherwise the text must hold 11 digits and pass the
        // document check, and the CPF is sent without punctuation, so an entry typed with dots and
        // a dash goes as its 11 digits. Exactly one of email and cpf is set.
        if (value.IsValidEmail())
            email = value;
        else if (value.HasValue() && value.OnlyNumbers().Length == 11 && value.IsValidDocument())
            cpf = value.OnlyNumbers();
        else
        {
            await AppDialogService.ShowErrorAsync(_loc["ForgotPasswordInvalidMessage"]);
            return;
        }

        var result = await _apiServices.ForgotPasswordAsync(email, cpf);
        // A failed request shows the API's own message and leaves the user on the page to try
        // again.
        if (!result.Success)
        {
            await AppDialogService.ShowErrorAsync(result.Message);
            return;
        }

        await AppDialogService.ShowSuccessAsync(_loc["ForgotPasswordSuccessMessage"]);
        await NavigationService.GoBackAsync();
    }
}
