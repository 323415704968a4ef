/*
 * Deleting the account passes three gates in order. The typed password must equal the stored one,
 * the user must confirm, and the backend call must succeed. Only then is the stored session
 * cleared and the login shown.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Prism.Navigation;
using TordeVo.AppConfig;
using TordeVo.Controls;
using TordeVo.Helpers;
using TordeVo.Services;
using TordeVo.Services.ApiConnection.Interfaces;

namespace TordeVo.ViewModels.User;

/// <summary>
/// Deletes the signed-in account once its password is confirmed, ends the session and goes back
/// to the login.
/// </summary>
public partial class UserAccountDeletePageViewModel : ViewModelBase
{
    private readonly IApiServices _apiServices;

    [ObservableProperty] private string _password;

    public UserAccountDeletePageViewModel(INavigationService navigationService, IApiServices apiServices) : base(navigationService)
    {
        _apiServices = apiServices;
    }

    [RelayCommand]
    private async Task DeleteConfirm()
    {
        // Empty or null input is refused before the comparison. The check uses the stored password
        // and does not call the backend.
        if (string.IsNullOrEmpty(Password) || Password != PrisaviaSettings.User.Password)
        {
            await AppDialogService.ShowErrorAsync("Senha incorreta.");
            return;
        }

        var confirm = await AppDialogService.ConfirmAsync("Deseja realmente excluir a sua conta? Esta ação não pode ser desfeita.", "Excluir conta");
        if (confirm.Result != PopupResult.Yes)
            return;

        var result = await _apiServices.DeleteUserAsync();
        // On failure nothing local is cleared, so the user stays signed in.
        if (!result.Success)
        {
            await AppDialogService.ShowErrorAsync(result.Message);
            return;
        }

        // The account is gone: nothing of its session may log in again by itself.
        PrisaviaSettings.Auth.IsLogged = false;
        PrisaviaSettings.Auth.Token = null;
        PrisaviaSettings.Auth.TokenValidUntil = DateTime.MinValue;
        PrisaviaSettings.User.Password = null;
        PrisaviaSettings.User.Id = null;
        PrisaviaSettings.User.CurrentUserJsonData = null;
        // All of this is cleared before navigating, so the login opens with no stored token or
        // user.
        SentryUserHelper.Clear();

        await AppUtils.GoToLogin(NavigationService, true);
    }
}
