/*
 * Shows a searchable list of cities for one "uf" value passed in navigation and returns the picked
 * city to the previous page. Initialize stores "uf" and starts ItemsLoader. Its LoadAction fetches
 * the cities from the API, and its OnFinishLoad fills Items on the main thread and keeps the first
 * successful result in _allItems. Search filters that cached list in memory by SearchTerm, swaps
 * in a new Items collection and sets the loader's layout state to Success or Empty.
 * SelectItemCommand records the choice and navigates back with it.
 */
using System;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using TordeVo.AppConfig;
using TordeVo.Common.Extensions;
using TordeVo.Extensions;
using TordeVo.Models.GeneralApiModels;
using TordeVo.Services.ApiConnection;
using TordeVo.Services.ApiConnection.Interfaces;
using Prism.Navigation;
using CommunityToolkit.Maui.Converters;

namespace TordeVo.ViewModels.Search
{
    public class CitiesPageViewModel : ViewModelBase
    {
        private readonly IApiServices _apiServices;

        /// <summary>
        /// The loader is built here but does not run until Initialize calls Load, so _uf is already
        /// set when LoadAction reads it.
        /// </summary>
        public CitiesPageViewModel(INavigationService navigationService, IApiServices apiServices) : base(navigationService)
        {
            _apiServices = apiServices;

            Items = new AppObservableCollection<CityModel>();

            ItemsLoader = new DataLoader<ApiResultNew<ICollection<CityModel>>>(true)
            {
                LoadAction = async () =>
                {
                    var result = await _apiServices.GetCitiesAsync(_uf);
                    return result;
                },
                OnFinishLoad = l =>
                {
                    var result = l.Data;
                    // On a null or failed result nothing happens, and Items keeps whatever it held
                    // before.
                    if (result is not null && result.Success)
                    {
                        var cities = l.Data.Result.ToList();
                        AppUtils.RunOnMainThreadIfNeeded(() =>
                        {
                            // Only the first successful load fills _allItems, so Search keeps
                            // filtering that first list even if the loader runs again.
                            if (_allItems == null)
                                _allItems = cities;
                            // ReplaceRange updates the existing collection in place, while
                            // SetItems assigns a new instance.
                            Items.ReplaceRange(cities);
                        });
                    }
                }
            };
        }

        CityModel _selectedItem;

        public AppObservableCollection<CityModel> Items { get; set; }

        public CityModel SelectedItem
        {
            get => _selectedItem;
            set => SetProperty(ref _selectedItem, value);
        }

        public DataLoader<ApiResultNew<ICollection<CityModel>>> ItemsLoader { get; set; }


        public override void Initialize(INavigationParameters parameters)
        {
            base.Initialize(parameters);
            // The value must be stored before Load, since LoadAction passes it to GetCitiesAsync.
            _uf = parameters.GetValueCaseInsensitive<string>("uf");
            ItemsLoader.Load();
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            parameters.GetNavigationMode();
        }

        /// <summary>
        /// Items has a plain setter, so after a new collection is assigned the property change is
        /// raised by hand for bindings to pick it up. A null or empty input yields an empty
        /// collection.
        /// </summary>
        void SetItems(IEnumerable<CityModel> items)
        {
            if (SelectedItem is not null)
            {
                SelectedItem = null;
            }

            if (items?.Any() == true)
            {
                Items = new AppObservableCollection<CityModel>(items);
            }
            else
            {
                Items = new AppObservableCollection<CityModel>();
            }

            OnPropertyChanged(nameof(Items));
        }

        /// <summary>
        /// The command is created on first read and cached, so every binding gets the same
        /// instance.
        /// </summary>
        public ICommand SearchCommand => searchCommand ?? (searchCommand = new RelayCommand(Search));
        ICommand searchCommand;

        void Search()
        {
            // A null term becomes empty so the filter's Contains has a value to test, and an empty
            // term matches every name.
            SearchTerm ??= "";
            // Before the first successful load there is nothing to filter, and the list and layout
            // state are left as they are.
            if (!_allItems.AnyNotNull())
                return;

            // Names and the term are lowered and stripped of accents, so "São" matches "sao" and
            // "são" alike.
            var filtered = _allItems
                .Where(x => (x.Name ?? "").ToLowerInvariant()
                                          .RemoveDiacritics()
                                          .Contains(SearchTerm.RemoveDiacritics(), StringComparison.InvariantCultureIgnoreCase))
                .ToList();


            // Example: the term "xyz" with no matches gives an empty list and the Empty layout; a
            // term for which HasValue is false shows Success whatever matched.
            if (filtered.Count != 0 || !SearchTerm.HasValue())
            {
                SetItems(filtered);
                ItemsLoader.SetState(LayoutState.Success);
            }
            else
            {
                SetItems(filtered);
                ItemsLoader.SetState(LayoutState.Empty);
            }
        }

        public ICommand SelectItemCommand => selectItemCommand ?? (selectItemCommand = new AsyncRelayCommand<CityModel>(SelectItem));
        ICommand selectItemCommand;

        Task SelectItem(CityModel item)
        {
            // SelectedItem is set before navigating back, and the city goes under the "City" key
            // along with this view model's name.
            SelectedItem = item;
            return NavigationService.GoBackExAsync(nameof(CitiesPageViewModel),
                ("City", item));
        }

        private string _searchTerm;
        private string _uf;

        public string SearchTerm
        {
            get => _searchTerm;
            set => SetProperty(ref _searchTerm, value);
        }

        private List<CityModel> _allItems;
    }
}
