/*
 * Gives a contractor the goalkeepers he can block and those he has already blocked. Search loads
 * both lists and runs on Initialize, on the search command and after each successful Block or
 * Unblock. An empty or whitespace SearchTerm lists the contractor's own goalkeepers, and any other
 * text searches all goalkeepers by the trimmed term. Both lists are replaced whole on each
 * success.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Prism.Navigation;
using TordeVo.Controls;
using TordeVo.Models.GeneralApiModels;
using TordeVo.Services;
using TordeVo.Services.ApiConnection.Interfaces;

namespace TordeVo.ViewModels.User;

/// <summary>
/// A contractor's goalkeepers (those who accepted his convocations, or those the search finds),
/// to block, and those he blocked, to unblock.
/// </summary>
public partial class BlockUserPageViewModel : ViewModelBase
{
    private readonly IApiServices _apiServices;

    [ObservableProperty]
    private string _searchTerm;

    [ObservableProperty]
    private bool _isShowingSearch;

    [ObservableProperty]
    private AppObservableCollection<GoalkeeperModel> _goalkeepers = new();

    [ObservableProperty]
    private AppObservableCollection<BlacklistGoalkeeperModel> _blockedGoalkeepers = new();

    /// <summary>
    /// Set by the page: slides its search panel away.
    /// </summary>
    public Action HideSearchPanel { get; set; }

    public BlockUserPageViewModel(INavigationService navigationService, IApiServices apiServices) : base(navigationService)
    {
        _apiServices = apiServices;
    }

    public override void Initialize(INavigationParameters parameters)
    {
        base.Initialize(parameters);
        // Not awaited, so the page opens while the first load runs.
        _ = Search();
    }

    /// <summary>
    /// With no search term, the own goalkeepers; else every goalkeeper by that name or nickname
    /// (the backend leaves out those blocked).
    /// </summary>
    [RelayCommand]
    private async Task Search()
    {
        var blocked = await _apiServices.GetBlackListAllAsync();
        // Whitespace alone counts as no term, so it also gives the own goalkeepers. The term is
        // trimmed before it reaches the backend.
        var found = string.IsNullOrWhiteSpace(SearchTerm)
            ? await _apiServices.GetMineGoalkeepersAsync()
            : await _apiServices.GetAllGoalkeepersAsync(0, 20, SearchTerm.Trim());
        // On failure both lists keep their old contents, and the blacklist's message is shown when
        // that call failed.
        if (blocked.Success && found.Success)
        {
            BlockedGoalkeepers = new(blocked.Result);
            // Goalkeepers whose Id matches a blocked GoalkeeperId are dropped here, which also
            // covers the own-goalkeepers list, so nobody shows in both lists.
            Goalkeepers = new(found.Result.Where(g => blocked.Result.All(b => b.GoalkeeperId != g.Id)));
        }
        else
            await AppDialogService.ShowErrorAsync(blocked.Success ? found.Message : blocked.Message);
    }

    [RelayCommand]
    private async Task Block(GoalkeeperModel goalkeeper)
    {
        if ((await AppDialogService.ConfirmAsync($"Bloquear {goalkeeper.NameAndNickName}? Ele não será mais convocado por você.", "Bloquear goleiro")).Result != PopupResult.Yes)
            return;
        var result = await _apiServices.AddGoalkeeperToBlacklistAsync(goalkeeper.Id);
        if (!result.Success)
        {
            await AppDialogService.ShowErrorAsync(result.Message);
            return;
        }
        await AppDialogService.ShowToastSuccess("Goleiro bloqueado!");
        // The panel is closed only while it is shown; HideSearchPanel stays null if the page never
        // set it.
        if (IsShowingSearch)
            HideSearchPanel?.Invoke();
        // Clearing the term makes the following Search reload the own goalkeepers instead of
        // repeating the search.
        SearchTerm = "";
        await Search();
    }

    [RelayCommand]
    private async Task Unblock(BlacklistGoalkeeperModel goalkeeper)
    {
        // Unblocking asks no confirmation.
        var result = await _apiServices.RemoveGoalkeeperFromBlacklistAsync(goalkeeper.GoalkeeperId);
        if (!result.Success)
        {
            await AppDialogService.ShowErrorAsync(result.Message);
            return;
        }
        await AppDialogService.ShowToastSuccess("Goleiro desbloqueado!");
        await Search();
    }
}
