/*
 * Shows the convocation history for the current role. Each filter maps, through Statuses, to the
 * statuses that the contractor's sent query or the goalkeeper's received query asks for. A
 * goalkeeper gets one card per convocation, and a contractor gets one entry per goalkeeper card of
 * each convocation. LoadAsync runs on each navigation to the page and on each filter change,
 * replaces the whole list, and keeps IsEnabled false while it runs.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Prism.Navigation;
using TordeVo.AppConfig;
using TordeVo.Common.Extensions;
using TordeVo.Models;
using TordeVo.Models.Enums.ApiEnums;
using TordeVo.Services.ApiConnection.Interfaces;

namespace TordeVo.ViewModels.Convocation;

/// <summary>
/// The convocation history: a goalkeeper's received convocations as their cards, a contractor's
/// sent ones as the goalkeepers he rated; the filter picks them by their state.
/// </summary>
public partial class ConvocationsHistoryPageViewModel : ViewModelBase
{
    /// <summary>
    /// Each filter with the statuses it asks for: of the sent convocations, of the goalkeeper's
    /// invite and of the received convocations.
    /// </summary>
    static readonly Dictionary<string, (Status Sent, Status2 Invite, StatusConvocation Received)> Statuses = new()
    {
        ["Todas"] = (Status.All, Status2.All, StatusConvocation.All),
        ["Pendente"] = (Status.WaitingGoalkeepers, Status2.Waiting, StatusConvocation.All),
        ["Confirmado"] = (Status.WaitingMatch, Status2.Accepted, StatusConvocation.WaitingMatch),
        ["Avaliando"] = (Status.WaitingRate, Status2.Accepted, StatusConvocation.WaitingRate),
        ["Finalizado"] = (Status.Finished, Status2.Accepted, StatusConvocation.Finished),
    };

    readonly IApiServices _apiServices;

    /// <summary>
    /// Starts at "Todas", which is also the key that any unknown filter falls back to.
    /// </summary>
    [ObservableProperty] string _selectedFilter = "Todas";
    [ObservableProperty] [NotifyPropertyChangedFor(nameof(HasError))] string _error;
    [ObservableProperty] bool _isEnabled = true;

    public bool HasError => Error.HasValue();
    public bool IsGoalkeeper => PrisaviaSettings.IsGoalkeeper;
    public List<string> Filters { get; } = Statuses.Keys.ToList();
    public AppObservableCollection<object> Items { get; } = new();

    public ConvocationsHistoryPageViewModel(INavigationService navigationService, IApiServices apiServices) : base(navigationService)
    {
        _apiServices = apiServices;
    }

    public override void OnNavigatedTo(INavigationParameters parameters)
    {
        base.OnNavigatedTo(parameters);
        // Not awaited, so navigation does not wait for the list to load.
        LoadAsync().FireAndForgetSafeAsync();
    }

    partial void OnSelectedFilterChanged(string value) => LoadAsync().FireAndForgetSafeAsync();

    public async Task LoadAsync()
    {
        IsEnabled = false;
        // A null or unknown filter uses the "Todas" statuses. For example, "Avaliando" gives
        // (WaitingRate, Accepted, WaitingRate).
        var (sent, invite, received) = Statuses.GetValueOrDefault(SelectedFilter ?? "", Statuses["Todas"]);
        var result = IsGoalkeeper
            ? await _apiServices.GetAllConvocationReceivedAsync(0, 0, invite, received, 0, 0)
            : await _apiServices.GetAllConvocationSentAsync(0, 0, sent, 0, 0);
        // A success clears the error, a failure replaces it with the new message, and HasError
        // follows either way.
        Error = result.Success ? null : result.Message;
        // A null result empties the list rather than keeping the old items.
        var convocations = result.Result ?? [];
        Items.ReplaceRange(IsGoalkeeper
            ? convocations.Select(c => (object)new GoalkeeperConvocationCard(c, true))
            : convocations.SelectMany(c => new ContratanteConvocationCard(c, true).Goalkeepers));
        // Set back to true once the list has been replaced.
        IsEnabled = true;
    }
}
