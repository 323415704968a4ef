/*
 * Lets the user filter the list of states from CityStatesDataSource and returns the tapped State
 * to the previous page. OnNavigatedTo loads the data source and turns each entry into a State with
 * only Nome and Sigla, which becomes both _allData and Results. SearchText waits 500 ms after the
 * last change, cancelling the previous delay each time, before Search rebuilds Results from
 * _allData.
 */
using System;
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.Input;
using TordeVo.Extensions;
using TordeVo.StaticData;
using Prism.Mvvm;
using Prism.Navigation;

namespace TordeVo.ViewModels.Search;

public class StateSearchPageViewModel : BindableBase, INavigationAware, INavigatedAware
{
    private List<State> _allData;
    private INavigationService _navigationService;

    public StateSearchPageViewModel(INavigationService navigationService)
    {
        _navigationService = navigationService;
    }

    private CancellationTokenSource _searchToken;
    public List<string> Cities { get; set; }

    private ObservableCollection<State> _results;

    public ObservableCollection<State> Results
    {
        get => _results;
        set => SetProperty(ref _results, value);
    }

    string searchText;

    public string SearchText
    {
        get => searchText;
        set
        {
            searchText = value;
            try
            {
                // Cancelling the earlier token makes its continuation see IsCanceled and skip, so
                // only the last edit within 500 ms runs a search.
                _searchToken?.Cancel();
                _searchToken = new CancellationTokenSource();
                var _ = Task.Delay(TimeSpan.FromMilliseconds(500), _searchToken.Token)
                    .ContinueWith(t =>
                    {
                        if (t.IsCanceled)
                            return;
                        Search(SearchText);
                    });
            }
            catch (Exception e)
            {
                e.Handle();
            }
        }
    }

    void Search(string searchTerm)
    {
        // Blank text shows every state. Otherwise a state matches when its lowered Nome or Sigla
        // contains the lowered term, e.g. "sp" matches Sigla "SP".
        if (string.IsNullOrWhiteSpace(searchTerm))
        {
            Results = new ObservableCollection<State>(_allData);
        }
        else
        {
            Results = new ObservableCollection<State>(_allData.FindAll(x =>
                x.Nome.ToLower().Contains(searchTerm.ToLower()) || x.Sigla.ToLower().Contains(searchTerm.ToLower())));
        }
    }

    public string SelectedState { get; set; }
    public RelayCommand<State> ItemTappedCommand => new(ItemTapped);

    void ItemTapped(State state)
    {
        // The whole State object is passed back under the "state" key.
        _navigationService.GoBackAsync(new NavigationParameters { { "state", state } });
    }

    private CityStatesDataSource _citiesStatesDataSource = new CityStatesDataSource();

    public void OnNavigatedFrom(INavigationParameters parameters)
    {
    }

    public void OnNavigatedTo(INavigationParameters parameters)
    {
        // A new data source is created on each arrival, so the list is reloaded every time the
        // page is navigated to.
        _citiesStatesDataSource = new CityStatesDataSource();
        _citiesStatesDataSource.Load(t =>
        {
            var states = _citiesStatesDataSource.Data.Estados.Select(x => new State()
            {
                Nome = x.Nome,
                Sigla = x.Sigla
            });
            _allData = states.ToList();
            Results = new ObservableCollection<State>(_allData);
        });
    }
}

/// <summary>
/// Plain holder for a state's Sigla and Nome, used as the list item and as the value handed back on
/// selection.
/// </summary>
public class State
{
    public string Sigla { get; set; }
    public string Nome { get; set; }
}
