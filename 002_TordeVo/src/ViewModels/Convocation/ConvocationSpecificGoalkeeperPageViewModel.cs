/*
 * Reads the convocation's details from the "ConvocationDetails" parameter: its gender filters the
 * lists, and the goalkeepers already called form the starting selection. The first 50 of the
 * user's own goalkeepers are shown at once. Search replaces them with up to 50 matches from all
 * goalkeepers, passing the stored location when there is one. Tapping a goalkeeper toggles it in
 * the selection, and Confirm goes back with that selection under the key "Goalkeepers".
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Prism.Navigation;
using TordeVo.AppConfig;
using TordeVo.Models.Enums.ApiEnums;
using TordeVo.Models.GeneralApiModels;
using TordeVo.Services;
using TordeVo.Services.ApiConnection;
using TordeVo.Services.ApiConnection.Interfaces;

namespace TordeVo.ViewModels.Convocation;

/// <summary>
/// Chooses goalkeepers by name: the user's own goalkeepers (those who played for him) or a search
/// among all, of the gender chosen for the convocation. The convocation's list comes back as
/// "Goalkeepers", random goalkeepers kept, at most ConvocationPageViewModel.MaxGoalkeepersNumber.
/// </summary>
public partial class ConvocationSpecificGoalkeeperPageViewModel : ViewModelBase
{
    readonly IApiServices _apiServices;
    /// <summary>
    /// Null when no details arrived or they carry no gender; in that case Show applies no gender
    /// filter.
    /// </summary>
    ConvocationModelGender? _gender;

    [ObservableProperty] bool _isShowingSearch;
    [ObservableProperty] string _searchTerm;
    [ObservableProperty] AppObservableCollection<GoalkeeperModel> _goalkeepersList = [];
    [ObservableProperty] AppObservableCollection<GoalkeeperModel> _selectedGoalkeepers = [];

    public CollectionView MyGoalkeepersList { get; set; }
    public Action HideSearchPanel { get; set; }

    public IAsyncRelayCommand SearchCommand { get; }
    public IAsyncRelayCommand<GoalkeeperModel> SelectGoalkeeperCommand { get; }
    public IAsyncRelayCommand ConfirmCommand { get; }

    public ConvocationSpecificGoalkeeperPageViewModel(INavigationService navigationService, IApiServices apiServices)
        : base(navigationService)
    {
        _apiServices = apiServices;
        SearchCommand = new AsyncRelayCommand(Search);
        SelectGoalkeeperCommand = new AsyncRelayCommand<GoalkeeperModel>(SelectGoalkeeper);
        // Goes back with the selection as it stands, even when it is empty.
        ConfirmCommand = new AsyncRelayCommand(() => NavigationService.GoBackAsync(new NavigationParameters { { "Goalkeepers", SelectedGoalkeepers } }), () => CanExecute);
    }

    public override async void Initialize(INavigationParameters parameters)
    {
        if (parameters.GetValue<ConvocationDetailModel>("ConvocationDetails") is { } details)
        {
            _gender = details.PlaceDetails?.Gender;
            // The selection starts with the goalkeepers already in the convocation.
            SelectedGoalkeepers = new AppObservableCollection<GoalkeeperModel>(details.Goalkeepers ?? []);
        }
        // Asks for page 0 with 50 items; a failed call leaves the list empty and shows no message.
        var mine = await _apiServices.GetMineGoalkeepersAsync(0, 50);
        if (mine.Success)
            Show(mine.Result);
        base.Initialize(parameters);
    }

    async Task Search()
    {
        if (string.IsNullOrWhiteSpace(SearchTerm))
            return;
        var at = PrisaviaSettings.User.HasCurrentLocation ? PrisaviaSettings.User.CurrentLocation : null;
        var found = await _apiServices.GetAllGoalkeepersAsync(0, 50, SearchTerm.Trim(), at?.Latitude, at?.Longitude);
        // A failure that carries a message is shown as an alert, and one without a message passes
        // silently.
        if (found.Success)
            Show(found.Result);
        else if (found.Message is not null)
            await AppDialogService.ShowAlertAsync(found.Message);
    }

    /// <summary>Only goalkeepers of the convocation's gender can be called.</summary>
    void Show(IEnumerable<GoalkeeperModel> goalkeepers)
    {
        // Any gender other than Female maps to Male, and a goalkeeper with no Genre is compared
        // using the enum's default value.
        var genre = _gender == ConvocationModelGender.Female ? GoalkeeperModelGenre.Female : GoalkeeperModelGenre.Male;
        // A new collection replaces the bound one, so each load or search shows only its own
        // results.
        GoalkeepersList = new AppObservableCollection<GoalkeeperModel>(
            (goalkeepers ?? []).Where(gk => _gender is null || gk.Genre.GetValueOrDefault() == genre));
    }

    async Task SelectGoalkeeper(GoalkeeperModel goalkeeper)
    {
        // Matching is by Id, not by reference, so the same goalkeeper found in the own list or in
        // a search toggles the one entry.
        if (SelectedGoalkeepers.FirstOrDefault(x => x.Id == goalkeeper.Id) is { } chosen)
        {
            SelectedGoalkeepers.Remove(chosen);
            return;
        }
        // As the convocation's add commands, the choice stops at four keepers.
        if (SelectedGoalkeepers.Count >= ConvocationPageViewModel.MaxGoalkeepersNumber)
            return;
        // Reached only below the limit; when the selection is full, the tap is ignored without a
        // message.
        SelectedGoalkeepers.Add(goalkeeper);
        // The search panel is hidden only after an addition, not after a removal.
        HideSearchPanel?.Invoke();
    }
}
