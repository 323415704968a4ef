using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Prism.Navigation;
using TordeVo.AppConfig;
using TordeVo.Extensions;
using TordeVo.Models.GeneralApiModels;
using TordeVo.Services;
using TordeVo.Services.ApiConnection.Interfaces;

namespace TordeVo.ViewModels.User;

/// <summary>
/// Changes the password: current, new and its confirmation, checked by the page's validator; the
/// new one is kept for the next automatic login.
/// </summary>
public partial class UserChangePasswordPageViewModel : ViewModelBase
{
    private readonly IApiServices _apiServices;

    [ObservableProperty] private string _currentPassword;
    [ObservableProperty] private string _newPassword;
    [ObservableProperty] private string _confirmPassword;

    /// <summary>
    /// The page's button fires both its Command and its Clicked handler; an async command refuses
    /// the second run while the first is going.
    /// </summary>
    public IAsyncRelayCommand ExecuteCommand { get; }

    public UserChangePasswordPageViewModel(INavigationService navigationService, IApiServices apiServices) : base(navigationService)
    {
        _apiServices = apiServices;
        ExecuteCommand = new AsyncRelayCommand(UpdatePassword);
    }

    private async Task UpdatePassword()
    {
        if (!await this.IsValid<UserChangePasswordPageViewModelValidator, UserChangePasswordPageViewModel>())
            return;

        var result = await _apiServices.UpdatePasswordAsync(new UserPasswordInboundModel
        {
            OldPassword = CurrentPassword,
            NewPassword = NewPassword,
            ConfirmPassword = ConfirmPassword
        });
        if (!result.Success)
        {
            await AppDialogService.ShowErrorAsync(result.Message);
            return;
        }

        PrisaviaSettings.User.Password = NewPassword;
        await AppDialogService.ShowToastSuccess("Senha alterada!");
        await NavigationService.GoBackAsync();
    }
}
