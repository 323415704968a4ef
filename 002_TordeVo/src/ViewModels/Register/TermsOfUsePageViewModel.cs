/*
 * Fetches the terms URL from the settings service when the page starts and exposes it for display.
 * It also reads the IsAcceptTermsVisible flag from navigation, ignoring case. Accepting calls the
 * backend, reloads the user profile and then goes back. A failure shows the backend's message and
 * stays on the page.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Prism.Navigation;
using TordeVo.AppConfig;
using TordeVo.Extensions;
using TordeVo.Services;
using TordeVo.Services.ApiConnection.Interfaces;

namespace TordeVo.ViewModels.Register;

/// <summary>
/// Shows the terms of use (the backend's "TermsUseAppWeb" page); opened with
/// ("IsAcceptTermsVisible", true) the logged-in user can accept them.
/// </summary>
public partial class TermsOfUsePageViewModel : ViewModelBase
{
    private readonly IApiServices _apiServices;
    private readonly IConfigurationService _configurationService;

    [ObservableProperty]
    private string _termsOfUseUrl;
    [ObservableProperty]
    private bool _isAcceptTermsVisible;

    public TermsOfUsePageViewModel(INavigationService navigationService, IApiServices apiServices, IConfigurationService configurationService)
        : base(navigationService)
    {
        _apiServices = apiServices;
        _configurationService = configurationService;
    }

    public override async void Initialize(INavigationParameters parameters)
    {
        base.Initialize(parameters);
        IsAcceptTermsVisible = parameters.GetValueCaseInsensitive<bool>(nameof(IsAcceptTermsVisible));

        var terms = await _configurationService.GetSettingsByKeyAsync("TermsUseAppWeb");
        // Needs a successful setting with a non-null Value; otherwise TermsOfUseUrl stays unset
        // and the message is shown.
        if (terms is { Success: true, Result.Value: { } url })
            TermsOfUseUrl = url;
        else
            await AppDialogService.ShowErrorAsync(terms?.Message);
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

        // The profile is reloaded before going back, so the page underneath reads the user's
        // updated state.
        await AppUtils.ReloadUserProfile();
        await NavigationService.GoBackAsync();
    }
}
