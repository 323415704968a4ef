/*
 * Fetches the ranking once, when the page is initialized, through RankingLoader. On success the
 * list goes through the app's dynamic ranking rules before it fills Goalkeepers. The layout
 * becomes Empty or Success by the count after those rules. A failed answer sets the Error state
 * with the backend's message, or keeps the loader's own error when there is no answer.
 */
using CommunityToolkit.Maui.Converters;
using Prism.Navigation;
using TordeVo.AppConfig;
using TordeVo.Helpers;
using TordeVo.Models.GeneralApiModels;
using TordeVo.Services.ApiConnection;
using TordeVo.Services.ApiConnection.Interfaces;

namespace TordeVo.ViewModels.Home;

/// <summary>
/// The goalkeepers' ranking by points, under the app's ranking rules; the history page
/// (NavigateToCommand "RankingHistoryPage") filters it by period and place.
/// </summary>
public class RankingPageViewModel : ViewModelBase
{
    private readonly IApiServices _apiServices;

    public AppObservableCollection<RankingModel> Goalkeepers { get; } = new();

    public DataLoader<ApiResultNew<ICollection<RankingModel>>> RankingLoader { get; }

    public RankingPageViewModel(INavigationService navigationService, IApiServices apiServices) : base(navigationService)
    {
        _apiServices = apiServices;
        RankingLoader = new DataLoader<ApiResultNew<ICollection<RankingModel>>>(false)
        {
            LoadAction = () => _apiServices.GetRankingAsync(),
            OnFinishLoad = l =>
            {
                if (l.Data is not { Success: true, Result: { } ranking })
                {
                    // With no answer at all (Data null), the error the loader already holds is
                    // kept.
                    l.Error = l.Data?.Message ?? l.Error;
                    l.SetState(LayoutState.Error);
                    return;
                }
                // Emptiness is judged on what the rules return, not on the raw count from the
                // backend.
                var goalkeepers = RankingFilterHelper.ApplyDynamicRankingRules(ranking);
                AppUtils.RunOnMainThreadIfNeeded(() =>
                {
                    Goalkeepers.ReplaceRange(goalkeepers);
                    l.SetState(goalkeepers.Count == 0 ? LayoutState.Empty : LayoutState.Success);
                });
            }
        };
    }

    public override void Initialize(INavigationParameters parameters)
    {
        base.Initialize(parameters);
        // Loaded in Initialize, not OnNavigatedTo, so returning to this page does not fetch again.
        RankingLoader.Load();
    }
}
