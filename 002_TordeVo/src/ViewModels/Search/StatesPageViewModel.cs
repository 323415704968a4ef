/*
 * Shows a searchable list of states fetched from the API and returns the chosen state to the
 * previous page. Initialize starts ItemsLoader, whose OnFinishLoad fills Items on the main thread
 * and keeps the first successful result in _allItems. Search filters that cached list in memory
 * against each state's code and name, replaces Items and sets the loader's layout state to Success
 * or Empty. SelectItemCommand stores the choice and navigates back with it.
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
    public class StatesPageViewModel : ViewModelBase
    {
        private readonly IApiServices _apiServices;

        public StatesPageViewModel(INavigationService navigationService, IApiServices apiServices) : base(navigationService)
        {
            _apiServices = apiServices;

            Items = new AppObservableCollection<StateModel>();

            ItemsLoader = new DataLoader<ApiResultNew<ICollection<StateModel>>>(true)
            {
                LoadAction = () => _apiServices.GetStatesAsync(),
                OnFinishLoad = l =>
                {
                    var result = l.Data;
                    // On a null or failed result nothing changes, and Items keeps its previous
                    // content.
                    if (result is not null && result.Success)
                    {
                        var items = l.Data.Result.ToList();
                        AppUtils.RunOnMainThreadIfNeeded(() =>
                        {
                            // Only the first successful load is kept for searching; later loads
                            // refresh Items but not _allItems.
                            if (_allItems == null)
                                _allItems = items;
                            // ReplaceRange fills the existing collection in place, so no property
                            // change for Items is raised here.
                            Items.ReplaceRange(items);
                        });
                    }
                }
            };
        }

        StateModel _selectedItem;

        public AppObservableCollection<StateModel> Items { get; set; }

        public StateModel SelectedItem
        {
            get => _selectedItem;
            set => SetProperty(ref _selectedItem, value);
        }

        public DataLoader<ApiResultNew<ICollection<StateModel>>> ItemsLoader { get; set; }

        public override void Initialize(INavigationParameters parameters)
        {
            base.Initialize(parameters);
            parameters.GetValueCaseInsensitive<string>("uf");
            // Loading starts only from here; OnNavigatedTo does not reload the list.
            ItemsLoader.Load();
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            parameters.GetNavigationMode();
        }

        /// <summary>
        /// A new collection is assigned and Items has no notifying setter, so OnPropertyChanged is
        /// raised by hand. Clearing SelectedItem first leaves nothing selected in the new list.
        /// </summary>
        void SetItems(IEnumerable<StateModel> items)
        {
            if (SelectedItem is not null)
            {
                SelectedItem = null;
            }

            if (items?.Any() == true)
            {
                Items = new AppObservableCollection<StateModel>(items);
            }
            else
            {
                Items = new AppObservableCollection<StateModel>();
            }

            OnPropertyChanged(nameof(Items));
        }

        public ICommand SearchCommand => searchCommand ?? (searchCommand = new RelayCommand(Search));
        ICommand searchCommand;

        void Search()
        {
            // A null term becomes empty, and an empty term matches every state.
            SearchTerm ??= "";
            if (!_allItems.AnyNotNull())
                return;

            // Code and name are joined with a space so one term can hit either. For example, code
            // "SP" and name "São Paulo" give "sp sao paulo", which "sp" or "paulo" both match.
            var filtered = _allItems
                .Where(x => (x.Code + " " + x.Name).ToLowerInvariant()
                                          .RemoveDiacritics()
                                          .Contains(SearchTerm.RemoveDiacritics(), StringComparison.InvariantCultureIgnoreCase))
                .ToList();


            if (filtered.Count != 0 || !SearchTerm.HasValue())
            {
                SetItems(filtered);
                ItemsLoader.SetState(LayoutState.Success);
            }
            else
            {
                // Null is passed when nothing matches, and SetItems turns it into an empty
                // collection next to the Empty layout.
                SetItems(null);
                ItemsLoader.SetState(LayoutState.Empty);
            }
        }

        public ICommand SelectItemCommand => selectItemCommand ?? (selectItemCommand = new AsyncRelayCommand<StateModel>(SelectItem));
        ICommand selectItemCommand;

        Task SelectItem(StateModel item)
        {
            SelectedItem = item;
            // The state is handed back under the "State" key together with this view model's name.
            return NavigationService.GoBackExAsync(nameof(StatesPageViewModel),
                ("State", item));
        }

        private string _searchTerm;

        public string SearchTerm
        {
            get => _searchTerm;
            set => SetProperty(ref _searchTerm, value);
        }

        private List<StateModel> _allItems;
    }
}
