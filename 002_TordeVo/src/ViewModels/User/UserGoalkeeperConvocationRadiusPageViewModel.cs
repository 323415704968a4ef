/*
 * Lets a goalkeeper choose the centre and the radius, in kilometres, of their service area on a
 * map, and then saves both. Initialize seeds the radius and position from the saved user, or else
 * from the device location. Every change of position or radius asks UpdateUserPosition to redraw a
 * circle on the map that SetMap supplied, with a short debounce so that bursts of changes draw
 * once. GoToNextPage validates the values, may reverse-geocode the city and state, sends the
 * address and radius to the API, and on success updates the cached user.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using FluentValidation;
using TordeVo.AppConfig;
using TordeVo.Common;
using TordeVo.Common.Extensions;
using TordeVo.Extensions;
using TordeVo.Models.Enums;
using TordeVo.Models.GeneralApiModels;
using TordeVo.Services;
using TordeVo.Services.ApiConnection.Interfaces;
using TordeVo.StaticData;
using TordeVo.Toolkit;
using TordeVo.ViewModels;
using TordeVo.ViewModels.Register;
using TordeVo.Views.Common;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls.Maps;
using Map = Microsoft.Maui.Controls.Maps.Map;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Maps;
using Prism.Navigation;
using System.Diagnostics.CodeAnalysis;

namespace TordeVo.ViewModels.User;

public partial class UserGoalkeeperConvocationRadiusPageViewModel : ViewModelBase
{
    private readonly IApiServices _apiServices;
    [ObservableProperty]
    private RegisterModel? _registerModel;
    [ObservableProperty]
    private AddressFormView? _addressForm;
    [ObservableProperty]
    private bool _fromConvocation;
    [ObservableProperty]
    private Map? _mapUserLocation;
    [ObservableProperty]
    private bool _hasSelectedMapPosition;
    [ObservableProperty]
    private Location _userPosition;
    [ObservableProperty]
    private bool _isUpdatingPosition;
    [ObservableProperty]
    private bool _isMapLoaded;
    /// <summary>
    /// This is a hand-written property so that its setter can start a redraw. The redraw runs on
    /// every assignment, even when the value is unchanged or is set from Initialize.
    /// </summary>
    public int DistanceRadius
    {
        get => _distanceRadius;
        set
        {
            SetProperty(ref _distanceRadius, value);
            _ = UpdateUserPosition();
        }
    }
    public IAsyncRelayCommand GoToNextPageCommand { get; private set; }
    public IAsyncRelayCommand LocateUserPositionCommand { get; private set; }
    private int _distanceRadius;
    /// <summary>
    /// Cts supplies the cancellation token for the device location lookup. Cts2 is swapped for a
    /// new source on each redraw request, so the previous pending delay can be cancelled.
    /// </summary>
    [ObservableProperty]
    private CancellationTokenSource _cts = new();
    [ObservableProperty]
    private CancellationTokenSource _cts2 = new();

    public UserGoalkeeperConvocationRadiusPageViewModel(INavigationService navigationService, IApiServices apiServices) : base(navigationService)
    {
        _apiServices = apiServices;
        GoToNextPageCommand = new AsyncRelayCommand(GoToNextPage);
        // This command is enabled only while CanExecute from the base class is true.
        LocateUserPositionCommand = new AsyncRelayCommand(LocateUserPosition, () => CanExecute);
    }

    public override void Initialize(INavigationParameters parameters)
    {
        base.Initialize(parameters);
        // The radius falls back to 5 when there is no user, no goalkeeper, or a null or zero saved
        // distance. A saved DistanceService of 12 gives a radius of 12.
        if (PrisaviaSettings.User.Current is null ||
            PrisaviaSettings.User.Current.Goalkeeper is null ||
            PrisaviaSettings.User.Current.Goalkeeper.DistanceService is null ||
            PrisaviaSettings.User.Current.Goalkeeper.DistanceService == 0)
        {
            DistanceRadius = 5;
        }
        else
        {
            DistanceRadius = PrisaviaSettings.User.Current?.Goalkeeper?.DistanceService ?? 5;
        }

        // Stored coordinates are used only when neither is zero. The return skips the device
        // lookup; otherwise the current device location seeds the map.
        if (PrisaviaSettings.User.Current?.Address is not null && PrisaviaSettings.User.Current.Address.Latitude.IsNot(0) && PrisaviaSettings.User.Current.Address.Longitude.IsNot(0))
        {
            UserPosition = new(PrisaviaSettings.User.Current.Address.Latitude.Value, PrisaviaSettings.User.Current.Address.Longitude.Value);
            _ = UpdateUserPosition();
            return;
        }
        _ = LocateUserPosition();
    }

    public override async void OnNavigatedTo(INavigationParameters parameters)
    {
        base.OnNavigatedTo(parameters);
    }

    private async Task LocateUserPosition()
    {
        // The block from Execute.Block is held until this method finishes, through the using
        // declaration.
        using var block = Execute.Block(this);
        // On success the location is also cached in the settings before the circle is redrawn. On
        // failure, only the returned message is shown.
        var position = await AppPermissionsHelper.Location.GetCurrentLocation(Cts.Token);
        if (position.IsSuccess)
        {
            PrisaviaSettings.User.CurrentLocation = position.Result;
            UserPosition = new(position.Result.Latitude, position.Result.Longitude);
            await UpdateUserPosition();
        }
        else
        {
            await AppDialogService.ShowSnackBarError(position.Message);
        }
    }
    private async Task GoToNextPage()
    {
        using var block = Execute.Block(this);

        // The validator at the end of this file needs non-zero coordinates and a radius above 0.
        // Otherwise the method stops here.
        if ((await this.IsValid<UserGoalkeeperConvocationRadiusPageViewModelValidator, UserGoalkeeperConvocationRadiusPageViewModel>()) == false)
            return;

        try
        {
            // For users who are not goalkeepers, nothing is sent and no message is shown.
            if (PrisaviaSettings.User.IsGoalkeeper)
            {
                var address = PrisaviaSettings.User.Current.Address;
                var city = address.City;
                var state = address.StateCode;

                // Only a default address takes its city and state from the reverse-geocoded map
                // position. SubAdminArea is preferred over Locality.
                if (PrisaviaSettings.User.Current.HasDefaultAddress)
                {
                    var placemark = (await Geocoding.GetPlacemarksAsync(UserPosition.Latitude, UserPosition.Longitude))?.FirstOrDefault();
                    if (placemark is not null)
                    {
                        city = placemark.SubAdminArea ?? placemark.Locality;
                        if (placemark.AdminArea.HasValue())
                        {
                            // The CityStatesDataSource.SiglaEstado returns the state abbreviation
                            // value (Key) through the state name (Value). So we need to check if the value is the
                            // abbreviation or full state name.
                            if (placemark.AdminArea.Length > 2)
                            {
                                // A name like "State of X" becomes "X" and is looked up by value.
                                // If no entry matches, Key takes its default; if that is null, the
                                // stored state code is used below.
                                var normalizedAdminArea = placemark.AdminArea
                                    .Replace("State of", "")
                                    .Trim();
                                state = CityStatesDataSource.SiglaEstado
                                    .FirstOrDefault(x => x.Value == normalizedAdminArea).Key;
                            }
                            else
                                state = placemark.AdminArea;
                        }
                    }
                }

                if (address is not null)
                {
                    // The coordinates come from the chosen map position. City and state come from
                    // geocoding when it gave them, and every other field comes from the stored
                    // address.
                    var aim = new AddressInboundModel
                    {
                        Longitude = UserPosition.Longitude,
                        Latitude = UserPosition.Latitude,
                        CityName = city ?? address.City,
                        Complement = address.Complement,
                        District = address.District,
                        StateCode = state ?? address.StateCode,
                        StreetName = address.StreetName,
                        StreetNumber = address.StreetNumber,
                        ZipCode = address.ZipCode
                    };
                    var response = await _apiServices.UpdateMyAddressAsync(aim, DistanceRadius);

                    // The cached user is updated with the sent coordinates and radius, and the
                    // profile is then reloaded.
                    if (response.Success)
                    {
                        PrisaviaSettings.User.Current.Address.Latitude = aim.Latitude;
                        PrisaviaSettings.User.Current.Address.Longitude = aim.Longitude;
                        PrisaviaSettings.User.Current.Goalkeeper.DistanceService = DistanceRadius;
                        AnalyticsService.Firebase?.SetUserProperty($"usuario_endereco_cidade", aim.CityName);
                        AnalyticsService.Firebase?.SetUserProperty($"usuario_endereco_estado", aim.StateCode);
                        await AppUtils.ReloadUserProfile(false);
                        AccountDetails.CheckPending();
                        if (PrisaviaSettings.User.Current.Goalkeeper != null)
                        {
                            // A goalkeeper who is not yet verified is marked Available locally and
                            // the page is popped. The success toast is still shown after that.
                            if (PrisaviaSettings.User.Current.Goalkeeper.Status == ApiEnums.GoalkeeperModelStatus.NotVerified)
                            {
                                PrisaviaSettings.User.Current.Goalkeeper.Availability = Models.Enums.ApiEnums.GoalkeeperModelAvailability.Available;
                                await NavigationService.GoBackAsync();
                            }
                        }

                        await AppDialogService.ShowToastSuccess("Área de atuação atualizada!");
                    }
                    else
                    {
                        // On failure the API message is shown and the cached user is left
                        // unchanged.
                        await AppDialogService.ShowAlertAsync(response.Message, "");
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Any exception from geocoding, the API call or the reload is tracked and shown to the
            // user as an alert.
            AnalyticsService.Instance.TrackException(ex);
            await AppDialogService.ShowAlertAsync(ex.Message, "");
        }
    }

    /// <summary>
    /// The map is stored for drawing. Each tap sets the position, requests a redraw and flags that
    /// a position was picked.
    /// </summary>
    public void SetMap(Map map)
    {
        MapUserLocation = map;
        map.MapClicked += new((s, e) =>
        {
            UserPosition = e.Location;
            _ = UpdateUserPosition();
            HasSelectedMapPosition = true;
        });
    }

    /// <summary>
    /// Each call cancels the previous 150 ms wait. A call made within 150 ms of the last one
    /// cancels its delay, so OnlyOnRanToCompletion skips that continuation, and the cancellation
    /// exception falls into the empty catch. Only the last call of a burst draws.
    /// </summary>
    private async Task UpdateUserPosition(bool forceZoom = false)
    {
        if (UserPosition is not null)
        {
            try
            {
                // Exchange installs a fresh source and returns the old one, which is then
                // cancelled. Cts2 on the next line therefore reads the new token.
                await Interlocked.Exchange(ref _cts2, new CancellationTokenSource()).CancelAsync();
                await Task.Delay(TimeSpan.FromMilliseconds(150), Cts2.Token)
                    .ContinueWith(async (task) =>
                    {
                        IsUpdatingPosition = true;
                        // The visible span is one kilometre larger than the circle so that the
                        // circle fits inside the view. A radius of 5 gives a 6 km span around a
                        // 5000 m circle.
                        var mapSpan = MapSpan.FromCenterAndRadius(UserPosition, Distance.FromKilometers(DistanceRadius + 1));

                        // Map elements are changed on the main thread. Any old circles are copied
                        // to a list before removal, because the collection cannot be modified
                        // while it is being enumerated.
                        await MainThread.InvokeOnMainThreadAsync(() =>
                        {
                            // Remove the existing Circle from the map
                            foreach (var element in MapUserLocation.MapElements.OfType<Circle>().ToList())
                            {
                                MapUserLocation.MapElements.Remove(element);
                            }

                            Circle drawShape = new()
                            {
                                Center = new(UserPosition),
                                Radius = new Distance(DistanceRadius * 1000),
                                StrokeColor = Colors.Purple,
                                StrokeWidth = 2,
                                FillColor = Color.FromArgb("#66330066")
                            };

                            MapUserLocation.MapElements.Add(drawShape);
                            MapUserLocation.MoveToRegion(mapSpan);
                        });

                        // The updating flag clears after the map work that was queued on the main
                        // thread.
                        IsUpdatingPosition = false;
                    }, CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch
            {
            }
        }
    }
}

/// <summary>
/// GoToNextPage runs these rules, and each rule's message is shown to the user.
/// </summary>
public class UserGoalkeeperConvocationRadiusPageViewModelValidator : AbstractValidator<UserGoalkeeperConvocationRadiusPageViewModel>
{
    public UserGoalkeeperConvocationRadiusPageViewModelValidator()
    {
        // A latitude or longitude of exactly 0 counts as no position chosen.
        RuleFor(x => x.UserPosition)
            .Must(x => x != null && x.Longitude != 0 && x.Latitude != 0)
            .WithMessage("Toque no mapa para selecionar o local desejado.");

        RuleFor(x => x.DistanceRadius)
            .GreaterThan(0)
            .WithMessage("Ajuste o raio de da área de atuação.");
    }
}
