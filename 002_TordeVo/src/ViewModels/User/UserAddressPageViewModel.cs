/*
 * Edits the user's address through the page's AddressFormView. Initialize prefills the form, and
 * GoToNextPageCommand runs Save. Save validates the form, looks up coordinates, sends the address
 * and then reloads the profile, so the account details can update the address step. Initialize
 * must run before Save, since it is what finds the form.
 */
using CommunityToolkit.Mvvm.Input;
using Prism.Navigation;
using TordeVo.AppConfig;
using TordeVo.Extensions;
using TordeVo.Services;
using TordeVo.Services.ApiConnection.Interfaces;
using TordeVo.Services.Interfaces;
using TordeVo.Views.Common;

namespace TordeVo.ViewModels.User;

/// <summary>
/// The user's address: the address form starts from the stored one, and a valid form is located
/// and saved to the profile.
/// </summary>
public class UserAddressPageViewModel : ViewModelBase
{
    private readonly IApiServices _apiServices;
    private readonly ILoadingService _loadingService;
    private AddressFormView _addressForm;

    public IAsyncRelayCommand GoToNextPageCommand { get; }

    public UserAddressPageViewModel(INavigationService navigationService, IApiServices apiServices, ILoadingService loadingService)
        : base(navigationService)
    {
        _apiServices = apiServices;
        _loadingService = loadingService;
        GoToNextPageCommand = new AsyncRelayCommand(Save);
    }

    public override void Initialize(INavigationParameters parameters)
    {
        base.Initialize(parameters);

        // The form is looked up in the page's View, so View must already be set when Initialize
        // runs.
        _addressForm = View.GetElementOfType<AddressFormView>();
        // The placeholder address of a sign-up that skipped it is no address to show.
        if (PrisaviaSettings.User.Current?.Address is { } address && !PrisaviaSettings.User.Current.HasDefaultAddress)
            _addressForm.SetAddress(address, false);
    }

    private async Task Save()
    {
        if (!await _addressForm.IsValid<RegisterAddressPageViewModelValidator, AddressFormView>())
            return;

        var address = _addressForm.GetAddress();
        try
        {
            // The loading overlay closes when the using block ends, before the save call. The
            // query joins street, city and state code with spaces, and only the first match is
            // used. With no match, the address keeps whatever coordinates GetAddress gave.
            using (await _loadingService.ShowAsync("Buscando coordenadas..."))
                if ((await Geocoding.GetLocationsAsync($"{address.Street} {address.City} {address.StateCode}"))?.FirstOrDefault() is { } location)
                    (address.Latitude, address.Longitude) = (location.Latitude, location.Longitude);
        }
        catch (Exception ex)
        {
            // Without coordinates the address is still saved.
            AnalyticsService.Instance.TrackException(ex);
        }

        var result = await _apiServices.UpdateMyAddressProfileAsync(address.ToApiInboundModel());
        // On failure the page stays open with the form as typed.
        if (!result.Success)
        {
            await AppDialogService.ShowErrorAsync(result.Message);
            return;
        }

        // The profile is reloaded before CheckPending, so the pending check sees the new address.
        await AppUtils.ReloadUserProfile();
        AccountDetails.CheckPending();
        await AppDialogService.ShowToastSuccess("Endereço atualizado!");
        await NavigationService.GoBackAsync();
    }
}
