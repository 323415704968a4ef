/*
 * Loads one convocation, picked by the "ConvocationId" navigation parameter, into a card that the
 * page shows, and then lets the user accept or reject it. Both answers go through the home page's
 * shared answer routine. Only when that routine reports success is the profile reloaded and
 * navigation reset to the app's start, so a failed answer leaves the user on this page.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using LocalizationResourceManager.Maui;
using Prism.Navigation;
using TordeVo.AppConfig;
using TordeVo.Models;
using TordeVo.Services;
using TordeVo.Services.ApiConnection.Interfaces;
using TordeVo.ViewModels.Home;

namespace TordeVo.ViewModels.Convocation;

/// <summary>
/// The first convocation of a goalkeeper not yet verified ("ConvocationId"): he accepts or rejects
/// it, his profile is reloaded with the status that follows, and the app goes to its start.
/// </summary>
public partial class ConvocationConfirmationPageViewModel : ViewModelBase
{
    private readonly IApiServices _apiServices;
    private readonly ILocalizationResourceManager _loc;

    [ObservableProperty]
    GoalkeeperConvocationCard? _convocation;
    [ObservableProperty]
    bool _showObservation;

    public ConvocationConfirmationPageViewModel(INavigationService navigationService, IApiServices apiServices, ILocalizationResourceManager loc) : base(navigationService)
    {
        _apiServices = apiServices;
        _loc = loc;
    }

    public override async void Initialize(INavigationParameters parameters)
    {
        base.Initialize(parameters);
        var result = await _apiServices.GetConvocationAsync(parameters.GetValue<int>("ConvocationId"));
        if (!result.Success)
        {
            // After a failed load Convocation stays null, so Accept and Reject then do nothing.
            await AppDialogService.ShowToastError(result.Message);
            return;
        }

        Convocation = new GoalkeeperConvocationCard(result.Result);
        // The observation panel is shown only when the card reports an observation.
        ShowObservation = Convocation.HasObservation;
    }

    [RelayCommand]
    private Task Accept() => Answer(true);

    [RelayCommand]
    private Task Reject() => Answer(false);

    private async Task Answer(bool accept)
    {
        // Convocation is null while loading and after a failed load, and a false answer result
        // also stops here, so the reload and navigation happen only after a successful answer.
        if (Convocation is null || !await HomePageViewModel.AnswerConvocationAsync(_apiServices, _loc, Convocation.Id, accept))
            return;

        // The profile is reloaded before leaving, so the navigation to the start runs with the
        // profile as it stands after the answer.
        await AppUtils.ReloadUserProfile();
        await AppUtils.GoToStart(NavigationService);
    }
}
