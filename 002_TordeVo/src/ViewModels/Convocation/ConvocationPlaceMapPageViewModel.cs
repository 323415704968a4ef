/*
 * Shows a place picked from the list. Its name and address come at once from the PlaceResult
 * parameter, and its details are then fetched to build the address model, the phone number and a
 * coordinates string. Confirm stays disabled until those details arrive. It then sets the place on
 * the received PlaceParameters and sends them, together with the address model, to the address
 * page. The phone command dials the stored number.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Prism.Navigation;
using TordeVo.AppConfig;
using TordeVo.Extensions;
using TordeVo.Models.GeneralApiModels;
using TordeVo.Services;
using TordeVo.Services.ApiConnection;

namespace TordeVo.ViewModels.Convocation;

/// <summary>
/// A Google place chosen on the place page, on its map with its address and phone; confirming
/// takes its address to the address page, where the place is saved as one of the user's own.
/// </summary>
public partial class ConvocationPlaceMapPageViewModel : ViewModelBase
{
    PlaceParameters _placeParameters;
    PlaceResult _place;
    AddressInboundModel _addressModel;
    string _phoneNumber;

    [ObservableProperty] string _coordinates;
    [ObservableProperty] string _name;
    [ObservableProperty] string _address;
    [ObservableProperty] bool _hasPhoneNumber;

    public IAsyncRelayCommand PhoneNumberTappedCommand { get; }
    public IAsyncRelayCommand ConfirmCommand { get; }

    public ConvocationPlaceMapPageViewModel(INavigationService navigationService)
        : base(navigationService)
    {
        // Dials whatever number the details gave; HasPhoneNumber tells the page whether there is
        // one to show.
        PhoneNumberTappedCommand = new AsyncRelayCommand(() => Launcher.OpenAsync("tel:" + _phoneNumber));
        ConfirmCommand = new AsyncRelayCommand(Confirm, () => CanExecute && _addressModel is not null);
    }

    public override async void Initialize(INavigationParameters parameters)
    {
        _placeParameters = parameters.GetValueOfType<PlaceParameters>();
        // The place is kept so that Confirm can put it on the place parameters.
        var place = _place = parameters.GetValueOfType<PlaceResult>();
        Name = place.Name;
        Address = place.Address;
        try
        {
            var details = (await ApiServices.Api.GetPlaceDetailsAsync(place.PlaceId, PrisaviaSettings.Keys.GooglePlaces)).result;
            // Null details leave Confirm disabled and HasPhoneNumber false, and no message is
            // shown.
            if (details is not null)
            {
                _addressModel = details.ToAddressInboundModel();
                _phoneNumber = details.formatted_phone_number;
                HasPhoneNumber = !string.IsNullOrWhiteSpace(_phoneNumber);
                // The invariant culture keeps a dot separator, for example "-23.5,-46.6".
                Coordinates = FormattableString.Invariant($"{_addressModel.Latitude},{_addressModel.Longitude}");
                ConfirmCommand.NotifyCanExecuteChanged();
            }
        }
        catch (Exception e)
        {
            AnalyticsService.Instance.TrackException(e);
            await AppDialogService.ShowToastError("Não foi possível carregar o endereço do local.");
        }
        // Called only after the details request has ended, whether it succeeded or failed.
        base.Initialize(parameters);
    }

    async Task Confirm()
    {
        using (Execute.Block(this))
        {
            // The address page names the new place after it.
            _placeParameters.Place = _place;
            var parameters = PlaceParameters.CreateNavigationParameters(_placeParameters);
            parameters.Add(nameof(AddressInboundModel), _addressModel);
            await NavigationService.NavigateExAsync("ConvocationPlaceAddressPage", parameters);
        }
    }
}
