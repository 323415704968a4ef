using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Prism.Navigation;
using TordeVo.AppConfig;
using TordeVo.Extensions;
using TordeVo.Services;
using TordeVo.Services.ApiConnection.Interfaces;

namespace TordeVo.ViewModels.Register;

/// <summary>
/// Shows the terms of use; opened with ("IsAcceptTermsVisible", true) the logged-in user can
/// accept them.
/// </summary>
public partial class TermsOfUsePageViewModel : ViewModelBase
{
    private readonly IApiServices _apiServices;

    [ObservableProperty]
    private string _termsOfUseUrl = ContentService.Instance.GetTermsOfUseLink();
    [ObservableProperty]
    private bool _isAcceptTermsVisible;

    public TermsOfUsePageViewModel(INavigationService navigationService, IApiServices apiServices) : base(navigationService)
    {
        _apiServices = apiServices;
    }

    public override void Initialize(INavigationParameters parameters)
    {
        base.Initialize(parameters);
        IsAcceptTermsVisible = parameters.GetValueCaseInsensitive<bool>(nameof(IsAcceptTermsVisible));
    }

    [RelayCommand]
    private async Task AcceptTerms()
    {
        var result = await _apiServices.AcceptTermsOfUseAsync();
        if (!result.Success)
        {
            await AppDialogService.ShowErrorAsync(result.Message);
            return;
        }

        await AppUtils.ReloadUserProfile();
        await NavigationService.GoBackAsync();
    }
}
