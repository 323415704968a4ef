/*
 * Lets the user filter the city names of one state held in CityStatesDataSource and returns the
 * tapped name to the previous page. OnNavigatedTo reads the "state" parameter, loads the data
 * source and fills _allData and Results with that state's cities. Each change to SearchText starts
 * a 500 ms delay that restarts on every keystroke. When the delay ends, Search rebuilds Results
 * from _allData.
 */
using System;
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.Input;
using TordeVo.Extensions;
using TordeVo.StaticData;
using Prism.Mvvm;
using Prism.Navigation;

namespace TordeVo.ViewModels.Search;

public class CitySearchPageViewModel : BindableBase, INavigationAware, INavigatedAware
{
    private List<string> _allData;
    private INavigationService _navigationService;

    public CitySearchPageViewModel(INavigationService navigationService)
    {
        _navigationService = navigationService;
    }

    /// <summary>
    /// Holds the pending delay, and each new SearchText cancels it, so only the last pause triggers
    /// a search.
    /// </summary>
    private CancellationTokenSource _searchToken;
    public List<string> Cities { get; set; }

    private ObservableCollection<string> _results;

    public ObservableCollection<string> Results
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
                _searchToken?.Cancel();
                _searchToken = new CancellationTokenSource();
                var _ = Task.Delay(TimeSpan.FromMilliseconds(500), _searchToken.Token)
                    .ContinueWith(t =>
                    {
                        if (t.IsCanceled)
                            return;
                        // SearchText is read again here, so the search uses the latest text and
                        // not the value that started this delay. Example: typing "s", "sa", "san"
                        // within 500 ms cancels the first two delays and searches "san" once.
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
        // Blank or whitespace text restores the full list. Otherwise matching is a
        // case-insensitive substring test in the current culture, so "rio" finds "Rio Claro".
        if (string.IsNullOrWhiteSpace(searchTerm))
        {
            Results = new ObservableCollection<string>(_allData);
        }
        else
        {
            Results = new ObservableCollection<string>(_allData.FindAll(x =>
                x.IndexOf(searchTerm, StringComparison.CurrentCultureIgnoreCase) >= 0));
        }
    }

    public string SelectedState { get; set; }
    public RelayCommand<string> ItemTappedCommand => new(ItemTapped);

    void ItemTapped(string city)
    {
        // The city name is returned under the lowercase "city" key.
        _navigationService.GoBackAsync(new NavigationParameters { { "city", city } });
    }

    private CityStatesDataSource _citiesStatesDataSource = new CityStatesDataSource();

    public void OnNavigatedFrom(INavigationParameters parameters)
    {
    }

    public void OnNavigatedTo(INavigationParameters parameters)
    {
        var state = parameters["state"] as string;
        SelectedState = state;
        _citiesStatesDataSource = new CityStatesDataSource();
        _citiesStatesDataSource.Load(t =>
        {
            // The state is found by matching Sigla to the passed value. Then every entry with that
            // same Nome adds its Cidades to one flat list. If none matches, _allData and Results
            // keep their previous values.
            var stateCities = _citiesStatesDataSource.Data.Estados.FirstOrDefault(x => x.Sigla == state);
            if (stateCities is not null)
            {
                _allData = _citiesStatesDataSource.Data.Estados.Where(x => x.Nome == stateCities.Nome)
                    .SelectMany(x => x.Cidades)
                    .ToList();
                Results = new ObservableCollection<string>(_allData);
            }
        });
    }
}
