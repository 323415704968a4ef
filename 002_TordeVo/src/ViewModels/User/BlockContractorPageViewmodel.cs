/*
 * Shows a goalkeeper two lists: the contractors he can still block and those he has already
 * blocked. Refresh builds both lists from two backend calls and replaces them whole. It runs on
 * Initialize, on pull-to-refresh and after each successful Block or Unblock. Block asks for
 * confirmation first, while Unblock calls the backend at once.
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
/// A goalkeeper's contractors (those whose convocations he accepted), to block, and those he
/// blocked, to unblock.
/// </summary>
public partial class BlockContractorPageViewmodel : ViewModelBase
{
    private readonly IApiServices _apiServices;

    [ObservableProperty]
    private AppObservableCollection<MyContractorModel> _contractorList = new();

    [ObservableProperty]
    private AppObservableCollection<BlacklistContractorModel> _blockedContractors = new();

    [ObservableProperty]
    private bool _isRefreshing;

    [ObservableProperty]
    private bool _isLoading;

    /// <summary>
    /// Every contractor is loaded at once, so the list's end is reached with the load.
    /// </summary>
    [ObservableProperty]
    private bool _listScrolledToBottom;

    public BlockContractorPageViewmodel(INavigationService navigationService, IApiServices apiServices) : base(navigationService)
    {
        _apiServices = apiServices;
    }

    public override void Initialize(INavigationParameters parameters)
    {
        base.Initialize(parameters);
        // Initialize does not wait for the first load, so the page shows with IsLoading up while
        // it runs.
        _ = Refresh();
    }

    /// <summary>
    /// The contractors not blocked yet, then the blocked ones.
    /// </summary>
    [RelayCommand]
    private async Task Refresh()
    {
        IsLoading = true;
        var blocked = await _apiServices.GetAllBlacklistedContractorsAsync();
        // The two calls run one after the other, the blacklist first.
        var mine = await _apiServices.GetMyContractorsAsync(0, 0);
        // On failure both lists keep their old contents. The error shown is the blacklist's
        // message if that call failed, else the contractors' message.
        if (blocked.Success && mine.Success)
        {
            BlockedContractors = new(blocked.Result);
            // Keeps each contractor whose Id matches no blocked entry's ContractorId: with
            // contractors A, B and C and B blocked, the list is A and C, so nobody appears in both
            // lists.
            ContractorList = new(mine.Result.Where(c => blocked.Result.All(b => b.ContractorId != c.Id)));
            ListScrolledToBottom = true;
        }
        else
            await AppDialogService.ShowErrorAsync(blocked.Success ? mine.Message : blocked.Message);
        IsLoading = false;
        // Both flags drop on success and on failure alike, so the refresh spinner always stops.
        IsRefreshing = false;
    }

    [RelayCommand]
    private async Task Block(MyContractorModel contractor)
    {
        // Any answer but Yes, including a dismissed dialog, leaves without calling the backend.
        if ((await AppDialogService.ConfirmAsync($"Bloquear {contractor.Name}? Você não receberá mais convocações dele.", "Bloquear contratante")).Result != PopupResult.Yes)
            return;
        var result = await _apiServices.AddContractorToBlacklistAsync(contractor.Id);
        if (!result.Success)
        {
            await AppDialogService.ShowErrorAsync(result.Message);
            return;
        }
        await AppDialogService.ShowToastSuccess("Contratante bloqueado!");
        await Refresh();
    }

    [RelayCommand]
    private async Task Unblock(BlacklistContractorModel contractor)
    {
        var result = await _apiServices.RemoveContractorFromBlacklistAsync(contractor.ContractorId);
        if (!result.Success)
        {
            await AppDialogService.ShowErrorAsync(result.Message);
            return;
        }
        await AppDialogService.ShowToastSuccess("Contratante desbloqueado!");
        await Refresh();
    }
}
