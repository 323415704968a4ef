using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Prism.Navigation;
using TordeVo.AppConfig;
using TordeVo.Controls;
using TordeVo.Models;
using TordeVo.Models.GeneralApiModels;
using TordeVo.Services;
using TordeVo.Services.ApiConnection;
using TordeVo.Services.ApiConnection.Interfaces;

namespace TordeVo.ViewModels.User;

/// <summary>
/// The goals the backend publishes (its goals file) and the goalkeeper's matches that count for
/// them: the current goal's on the first tab, a picked goal's in the drawer.
/// </summary>
public partial class GoalsPageViewModel : ViewModelBase
{
    private readonly IApiServices _apiServices;
    private BottomDrawer _drawer;

    [ObservableProperty]
    private AppObservableCollection<Goal> _goals = new();

    [ObservableProperty]
    private Goal _currentGoal;

    [ObservableProperty]
    private GoalkeeperStatsMatches _currentMatches;

    [ObservableProperty]
    private Goal _selectedGoal;

    [ObservableProperty]
    private GoalkeeperStatsMatches _selectedMatches;

    public GoalsPageViewModel(INavigationService navigationService, IApiServices apiServices) : base(navigationService)
    {
        _apiServices = apiServices;
    }

    /// <summary>
    /// The page's drawer, where a picked goal is shown; its gauges are found by their names.
    /// </summary>
    public void SetBottomDrawer(BottomDrawer drawer) => _drawer = drawer;

    public override async void Initialize(INavigationParameters parameters)
    {
        base.Initialize(parameters);
        try
        {
            var goals = (await ApiServices.Api.GetGoalsAsync()).Goals.Where(g => g.IsVisible).ToList();
            Goals = new(goals);
            // The goal whose period holds today, else the first one.
            CurrentGoal = goals.FirstOrDefault(g => g.From <= DateTimeOffset.Now && DateTimeOffset.Now <= g.To) ?? goals.FirstOrDefault();
            if (CurrentGoal is not null)
                CurrentMatches = await LoadMatchesAsync(CurrentGoal, "ProgressView");
        }
        catch (Exception ex)
        {
            AnalyticsService.Instance.TrackException(ex);
            await AppDialogService.ShowErrorAsync("Não foi possível carregar as metas.");
        }
    }

    [RelayCommand]
    private async Task SelectGoal(Goal goal)
    {
        SelectedGoal = goal;
        _drawer?.IsShowing = true;
        SelectedMatches = await LoadMatchesAsync(goal, "ProgressViewSingle");
    }

    /// <summary>
    /// The matches of the goal's period, filled into the gauge of that name: the pending ones go
    /// beyond the confirmed ones.
    /// </summary>
    private async Task<GoalkeeperStatsMatches> LoadMatchesAsync(Goal goal, string gaugeName)
    {
        var result = await _apiServices.GetMatchesAsync(PrisaviaSettings.User.Current.Id, goal.From?.LocalDateTime ?? DateTime.MinValue,
            goal.To?.LocalDateTime ?? DateTime.Now);
        if (!result.Success)
        {
            await AppDialogService.ShowErrorAsync(result.Message);
            return null;
        }
        if (_drawer?.FindByName<GoalsProgressView>(gaugeName) is { } gauge)
        {
            gauge.Config.SelectedGoal = goal;
            gauge.FillGaugeToValueAnimated(result.Result.Confirmed + result.Result.Pending, result.Result.Confirmed);
        }
        return result.Result;
    }
}
