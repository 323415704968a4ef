/*
 * Turns a map position into the address of a new place. The page hands its map in through
 * InitializeMap, and each change of the map's visible region reverse-geocodes the region's centre.
 * The first result becomes the address model, carrying the centre's coordinates. Search moves the
 * map to the first autocomplete prediction, and the new centre then goes through the same reverse
 * geocoding. Confirm is enabled only while an address model exists, and it passes that model, with
 * the place parameters received in Initialize, to the address page.
 */
using System.ComponentModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Maps;
using Map = Microsoft.Maui.Controls.Maps.Map;
using Prism.Navigation;
using TordeVo.AppConfig;
using TordeVo.Extensions;
using TordeVo.Models.GeneralApiModels;
using TordeVo.Services;
using TordeVo.Services.ApiConnection;

namespace TordeVo.ViewModels.Convocation;

/// <summary>
/// A place that no list has: the user moves the map (or searches an address) until the pin in its
/// centre is on the place; the address under the pin goes to the address page.
/// </summary>
public partial class ConvocationPlaceCoordinatesPageViewModel : ViewModelBase
{
    PlaceParameters _placeParameters;
    /// <summary>
    /// Null until a reverse geocode returns a result, and reset to null on a failure; it is what
    /// enables ConfirmCommand.
    /// </summary>
    AddressInboundModel _addressModel;
    /// <summary>
    /// Set by InitializeMap; Search does nothing until it is set.
    /// </summary>
    Map _map;

    [ObservableProperty] string _searchTerm;
    [ObservableProperty] string _address;
    [ObservableProperty] bool _isLoading;

    public IAsyncRelayCommand SearchCommand { get; }
    public IAsyncRelayCommand ConfirmCommand { get; }

    public ConvocationPlaceCoordinatesPageViewModel(INavigationService navigationService)
        : base(navigationService)
    {
        SearchCommand = new AsyncRelayCommand(Search);
        // The predicate is checked again after each geocode, through the NotifyCanExecuteChanged
        // call at the end of Map_PropertyChanged.
        ConfirmCommand = new AsyncRelayCommand(Confirm, () => CanExecute && _addressModel is not null);
    }

    public override void Initialize(INavigationParameters parameters)
    {
        _placeParameters = parameters.GetValueOfType<PlaceParameters>();
        base.Initialize(parameters);
    }

    public void InitializeMap(Map map)
    {
        _map = map;
        map.PropertyChanged += Map_PropertyChanged;
        // Without a stored location the map is left where it is; with one, the map starts framed
        // 0.5 km around it.
        if (PrisaviaSettings.User.HasCurrentLocation)
            map.MoveToRegion(MapSpan.FromCenterAndRadius(PrisaviaSettings.User.CurrentLocation, Distance.FromKilometers(0.5)));
    }

    async void Map_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Every other property change is ignored, and so is a null visible region.
        if (e.PropertyName != nameof(Map.VisibleRegion) || _map.VisibleRegion is not { } region)
            return;
        IsLoading = true;
        try
        {
            // The invariant culture keeps a dot as the decimal separator, for example
            // "-23.5,-46.6", whatever the phone's culture is.
            var found = await ApiServices.Api.GetGeocodingResultAsync(
                FormattableString.Invariant($"{region.Center.Latitude},{region.Center.Longitude}"), "pt-BR", PrisaviaSettings.Keys.GooglePlaces);
            var result = found.results?.FirstOrDefault();
            // When there is no result the model stays null, which keeps Confirm disabled.
            _addressModel = result?.ToAddressInboundModel();
            if (_addressModel is not null)
            {
                // The pin's own position, not that of the address found near it.
                _addressModel.Latitude = region.Center.Latitude;
                _addressModel.Longitude = region.Center.Longitude;
            }
            Address = result?.formatted_address;
        }
        catch (Exception ex)
        {
            AnalyticsService.Instance.TrackException(ex);
            _addressModel = null;
            Address = null;
        }
        // Reached after a success and after a caught failure alike, so the loading flag clears and
        // Confirm's state is refreshed in both cases.
        IsLoading = false;
        ConfirmCommand.NotifyCanExecuteChanged();
    }

    async Task Search()
    {
        // A blank term, or a map not yet handed in, makes the search do nothing.
        if (string.IsNullOrWhiteSpace(SearchTerm) || _map is null)
            return;
        try
        {
            var predictions = await ApiServices.Api.GetAutocompleteResultsAsync(PrisaviaSettings.Keys.GooglePlaces, "pt-BR", "country:br", SearchTerm.Trim(), null);
            if (predictions.Predictions?.FirstOrDefault() is not { } first)
            {
                await AppDialogService.ShowToastError("Endereço não encontrado.");
                return;
            }
            // The prediction's Reference is used when it has no PlaceId.
            var details = (await ApiServices.Api.GetPlaceDetailsAsync(first.PlaceId ?? first.Reference, PrisaviaSettings.Keys.GooglePlaces)).result;
            // The address is not taken from these details; it comes from the reverse geocoding of
            // the map's centre once the visible region changes.
            if (details?.geometry?.location is { } at)
                _map.MoveToRegion(MapSpan.FromCenterAndRadius(new Location(at.lat, at.lng), Distance.FromKilometers(0.5)));
        }
        catch (Exception ex)
        {
            AnalyticsService.Instance.TrackException(ex);
            await AppDialogService.ShowToastError("Endereço não encontrado.");
        }
    }

    async Task Confirm()
    {
        using (Execute.Block(this))
        {
            // The place parameters received in Initialize travel on, with the address model added
            // under its type name.
            var parameters = PlaceParameters.CreateNavigationParameters(_placeParameters);
            parameters.Add(nameof(AddressInboundModel), _addressModel);
            await NavigationService.NavigateExAsync("ConvocationPlaceAddressPage", parameters);
        }
    }
}
