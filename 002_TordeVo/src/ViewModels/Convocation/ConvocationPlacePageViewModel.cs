/*
 * Lists places for the convocation and routes the user's choice. LoadPlaces fills
 * VisiblePlacesLoader with the user's own places, followed by nearby places ranked by distance
 * when a location is known or can be read. The page token from that request lets
 * SearchNearbyPlaces append further pages. Search replaces the list with autocomplete predictions,
 * and CancelSearch goes back to the full list. The selected place sets the button's text, and
 * Confirm picks the next page from it: no choice opens the coordinates page, a place with a
 * positive Id opens the field type page, and any other place opens the map page.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using LocalizationResourceManager.Maui;
using Prism.Navigation;
using TordeVo.AppConfig;
using TordeVo.Controls;
using TordeVo.Extensions;
using TordeVo.Services;
using TordeVo.Services.ApiConnection;
using TordeVo.Services.ApiConnection.Interfaces;
using TordeVo.Toolkit;

namespace TordeVo.ViewModels.Convocation;

/// <summary>
/// The match place: the user's own places, then the Google places near him; a search lists Google's
/// predictions instead. An own place goes on to the field type, a Google place to its map, and
/// confirming with nothing chosen opens the map to point the place out.
/// </summary>
public partial class ConvocationPlacePageViewModel : ViewModelBase
{
    readonly IApiServices _apiServices;
    readonly ILocalizationResourceManager _loc;
    /// <summary>
    /// Token of the next page of nearby places; it is null when there is none, and
    /// SearchNearbyPlaces then does nothing.
    /// </summary>
    string _nextPageToken;

    [ObservableProperty] string _searchTerm;
    [ObservableProperty] bool _isShowingSearch;
    [ObservableProperty] string _textTitle;
    [ObservableProperty] bool _isRefreshing;
    /// <summary>
    /// Set by AddNearbyPlaces: -1 when there is no next page, 5 when there is one.
    /// </summary>
    [ObservableProperty] int _nearbyPlacesThreshold = -1;
    [ObservableProperty] PlaceResult _selectedMyPlace;
    [ObservableProperty] bool _buttonVisible = true;
    [ObservableProperty] Style _buttonStyle;
    [ObservableProperty] LocalizedString _buttonText;
    [ObservableProperty] PlaceParameters _placeParameters;

    public AppTaskLoaderNotifier<ObservableCollection<PlaceResult>> VisiblePlacesLoader { get; } = new();
    public Action UnfocusSearchEntry { get; set; }
    public Action HideSearchPanel { get; set; }
    public Action AdjustTaskLoaderMargin { get; set; }
    public CollectionView MyPlacesList { get; set; }

    public IAsyncRelayCommand SearchCommand { get; }
    public IRelayCommand EntryFocusedCommand { get; }
    public IRelayCommand EntryUnfocusedCommand { get; }
    public IRelayCommand CancelSearchCommand { get; }
    public IRelayCommand RefreshCommand { get; }
    public IAsyncRelayCommand SearchNearbyPlacesCommand { get; }
    public IAsyncRelayCommand ConfirmButtonCommand { get; }

    public ConvocationPlacePageViewModel(INavigationService navigationService, IApiServices apiServices, ILocalizationResourceManager loc)
        : base(navigationService)
    {
        _apiServices = apiServices;
        _loc = loc;
        SearchCommand = new AsyncRelayCommand(Search);
        EntryFocusedCommand = new RelayCommand(() => IsShowingSearch = true);
        EntryUnfocusedCommand = new RelayCommand(() => UnfocusSearchEntry?.Invoke());
        CancelSearchCommand = new RelayCommand(CancelSearch);
        RefreshCommand = new RelayCommand(LoadPlaces);
        SearchNearbyPlacesCommand = new AsyncRelayCommand(SearchNearbyPlaces);
        ConfirmButtonCommand = new AsyncRelayCommand(Confirm, () => CanExecute);
        // Sets the button text and style for "nothing selected" at the start, since the generated
        // handler only runs when the value changes.
        OnSelectedMyPlaceChanged(null);
    }

    public override void Initialize(INavigationParameters parameters)
    {
        // A fresh PlaceParameters is created when none was passed, so Confirm always has one to
        // fill.
        PlaceParameters = parameters.GetValueOfType<PlaceParameters>() ?? new PlaceParameters();
        LoadPlaces();
        base.Initialize(parameters);
    }

    void LoadPlaces()
    {
        TextTitle = "Meus locais e locais próximos";
        VisiblePlacesLoader.Load(async _ =>
        {
            var places = new ObservableCollection<PlaceResult>();
            var mine = await _apiServices.GetMineLocalAsync();
            // Throwing hands the service's message to the loader as a failure, and then no nearby
            // places are fetched.
            if (!mine.Success)
                throw new InvalidOperationException(mine.Message);
            foreach (var local in mine.Result ?? [])
                places.Add(new PlaceResult(local));
            // Nearby places are appended after the user's own places in the same collection;
            // without a location, only the own places appear.
            if (await HasLocation())
                await AddNearbyPlaces(places, null);
            IsRefreshing = false;
            return places;
        });
    }

    /// <summary>The phone's position, asked for once; without it only the own places are listed.</summary>
    static async Task<bool> HasLocation()
    {
        // A stored location is reused. Otherwise the phone is read with a 15-second cancellation,
        // and a timeout or error is logged and yields false, so a later call tries again.
        if (PrisaviaSettings.User.HasCurrentLocation)
            return true;
        try
        {
            using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(15));
            var location = await AppPermissionsHelper.Location.GetCurrentLocation(cts.Token);
            if (location.IsSuccess)
                PrisaviaSettings.User.CurrentLocation = location.Result;
        }
        catch (Exception e)
        {
            AnalyticsService.Instance.TrackException(e);
        }
        return PrisaviaSettings.User.HasCurrentLocation;
    }

    async Task AddNearbyPlaces(ICollection<PlaceResult> places, string pageToken)
    {
        var at = PrisaviaSettings.User.CurrentLocation;
        // Asks for places with the keyword "futebol" around the stored location, ranked by
        // distance, in pt-BR. A null pageToken asks for the first page, and a token asks for the
        // page it names.
        var nearby = await ApiServices.Api.GetNearbyPlacesAsync(PrisaviaSettings.Keys.GooglePlaces, FormattableString.Invariant($"{at.Latitude},{at.Longitude}"),
            null, "distance", "pt-BR", "futebol", pageToken);
        foreach (var place in nearby.results ?? [])
            places.Add(new PlaceResult(place));
        _nextPageToken = nearby.next_page_token;
        // Example: when a token comes back the threshold is 5; when none does, it is -1.
        NearbyPlacesThreshold = _nextPageToken is null ? -1 : 5;
    }

    async Task SearchNearbyPlaces()
    {
        // Nothing happens without a next page, while search results are shown, or before the
        // loader holds a list; new places are appended to that same list.
        if (_nextPageToken is null || IsShowingSearch || VisiblePlacesLoader.Result is not { } places)
            return;
        await AddNearbyPlaces(places, _nextPageToken);
    }

    async Task Search()
    {
        if (string.IsNullOrWhiteSpace(SearchTerm))
            return;
        IsShowingSearch = true;
        UnfocusSearchEntry?.Invoke();
        TextTitle = "Resultado da busca";
        var term = SearchTerm.Trim();
        // When a location is stored it is sent with the request, and the predictions stay
        // restricted to Brazil in either case.
        var at = PrisaviaSettings.User.HasCurrentLocation ? PrisaviaSettings.User.CurrentLocation : null;
        VisiblePlacesLoader.Load(async _ =>
        {
            var result = await ApiServices.Api.GetAutocompleteResultsAsync(PrisaviaSettings.Keys.GooglePlaces, "pt-BR", "country:br", term, null,
                at is null ? null : FormattableString.Invariant($"{at.Latitude},{at.Longitude}"));
            // A null prediction list gives an empty list rather than an error.
            return new ObservableCollection<PlaceResult>((result.Predictions ?? []).Select(p => new PlaceResult(p)));
        });
    }

    void CancelSearch()
    {
        HideSearchPanel?.Invoke();
        // Clearing the selection resets the button through OnSelectedMyPlaceChanged before the
        // full list reloads.
        SelectedMyPlace = null;
        LoadPlaces();
    }

    partial void OnSelectedMyPlaceChanged(PlaceResult value)
    {
        // Example: null gives "Meu local não está na lista", a positive Id gives the
        // ConfirmLocationButton resource, and any other place gives "Ver o local no mapa".
        ButtonText = new LocalizedString(() => value is null ? "Meu local não está na lista"
            : value.Id > 0 ? _loc["ConfirmLocationButton"] : "Ver o local no mapa");
        // The style is null when there is no current application or no "ButtonGreen" resource.
        ButtonStyle = Application.Current?.Resources.TryGetValue("ButtonGreen", out var style) == true ? style as Style : null;
        ButtonVisible = true;
        AdjustTaskLoaderMargin?.Invoke();
    }

    async Task Confirm()
    {
        using (Execute.Block(this))
        {
            var place = SelectedMyPlace;
            var parameters = PlaceParameters.CreateNavigationParameters(PlaceParameters);
            if (place is null)
            {
                // With nothing selected, the user goes on to point the place out on the map.
                await NavigationService.NavigateExAsync("ConvocationPlaceCoordinatesPage", parameters);
                return;
            }
            if (place.Id > 0)
            {
                // The |= keeps any earlier request to recalculate and adds one when the own place
                // changes. For example, Id 3 followed by Id 5 sets it to true, while 3 followed by
                // 3 leaves it as it was.
                PlaceParameters.ShouldRecalculatePrice |= PlaceParameters.Place?.Id != place.Id;
                PlaceParameters.Place = place;
                await NavigationService.NavigateExAsync("ConvocationFieldTypePage", parameters);
                return;
            }
            // A place without a positive Id travels on as a PlaceResult to the map page.
            parameters.Add(nameof(PlaceResult), place);
            await NavigationService.NavigateExAsync("ConvocationPlaceMapPage", parameters);
        }
    }
}
