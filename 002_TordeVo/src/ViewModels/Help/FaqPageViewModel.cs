using CommunityToolkit.Maui.Converters;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Prism.Navigation;
using TordeVo.AppConfig;
using TordeVo.Extensions;
using TordeVo.Helpers;
using TordeVo.Models.GeneralApiModels;
using TordeVo.Services.ApiConnection;
using TordeVo.Services.ApiConnection.Interfaces;
using TordeVo.Views.Help;

namespace TordeVo.ViewModels.Help;

/// <summary>
/// The questions and answers from the server, one tab for contractors and one for goalkeepers;
/// "Goalkeeper" = true in the navigation opens the goalkeeper tab.
/// </summary>
public partial class FaqPageViewModel : ViewModelBase
{
    private readonly IApiServices _apiServices;

    /// <summary>The first question of each list, which the item template sets apart.</summary>
    public static int FirstContratanteQuestionId { get; private set; }
    public static int FirstGoalkeeperQuestionId { get; private set; }

    [ObservableProperty]
    private int _selectedTabIndex;

    public AppObservableCollection<SelectableItem<PrisaViaFaqItem>> ContratanteQuestions { get; } = new();
    public AppObservableCollection<SelectableItem<PrisaViaFaqItem>> GoalkeeperQuestions { get; } = new();

    public DataLoader<ApiResultNew<PrisaViaFaq>> QuestionsDataLoader { get; }

    public FaqPageViewModel(INavigationService navigationService, IApiServices apiServices) : base(navigationService)
    {
        _apiServices = apiServices;
        QuestionsDataLoader = new DataLoader<ApiResultNew<PrisaViaFaq>>(false)
        {
            LoadAction = () => _apiServices.GetFaqAsync(),
            OnFinishLoad = l =>
            {
                if (l.Data is not { Success: true, Result: { } faq })
                {
                    l.Error = l.Data?.Message ?? l.Error;
                    l.SetState(LayoutState.Error);
                    return;
                }
                var contratante = (faq.Contratante ?? []).Select(q => new SelectableItem<PrisaViaFaqItem>(q)).ToList();
                var goalkeeper = (faq.Goleiro ?? []).Select(q => new SelectableItem<PrisaViaFaqItem>(q)).ToList();
                FirstContratanteQuestionId = contratante.FirstOrDefault()?.Item.Id ?? 0;
                FirstGoalkeeperQuestionId = goalkeeper.FirstOrDefault()?.Item.Id ?? 0;
                AppUtils.RunOnMainThreadIfNeeded(() =>
                {
                    ContratanteQuestions.ReplaceRange(contratante);
                    GoalkeeperQuestions.ReplaceRange(goalkeeper);
                    l.SetState(contratante.Count + goalkeeper.Count == 0 ? LayoutState.Empty : LayoutState.Success);
                });
            }
        };
    }

    public override void Initialize(INavigationParameters parameters)
    {
        base.Initialize(parameters);
        if (parameters.GetValueCaseInsensitive<bool>(FaqPage.Goalkeeper))
            SelectedTabIndex = 1;
        QuestionsDataLoader.Load();
    }

    [RelayCommand]
    private void SelectTab(string index) => SelectedTabIndex = int.Parse(index);

    /// <summary>
    /// A tapped question opens or closes its answer in its expander; the other answers close, so
    /// one answer is open at a time.
    /// </summary>
    [RelayCommand]
    private void Execute(SelectableItem<PrisaViaFaqItem> item)
    {
        foreach (var question in ContratanteQuestions.Concat(GoalkeeperQuestions).Where(q => q != item))
            question.IsSelected = false;
    }
}
