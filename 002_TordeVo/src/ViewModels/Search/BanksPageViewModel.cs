/*
 * Shows a bank list fetched from the API, filters it by a search term and passes the tapped bank
 * on to the account registration page. The constructor builds the DataLoader. Initialize then
 * reads CurrentBank and starts the load, so CurrentBank is already set when OnFinishLoad runs.
 * OnFinishLoad keeps the full result in AllBanks and the displayed copy in Banks, then preselects
 * CurrentBank and scrolls to it. SearchBank only ever filters AllBanks, so clearing the search
 * restores the full list without another API call.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using TordeVo;
using TordeVo.AppConfig;
using TordeVo.Common.Extensions;
using TordeVo.Controls;
using TordeVo.Extensions;
using TordeVo.Helpers;
using TordeVo.Models.GeneralApiModels;
using TordeVo.Services;
using TordeVo.Services.ApiConnection;
using TordeVo.Services.ApiConnection.Interfaces;
using TordeVo.StaticData;
using TordeVo.ViewModels;
using Microsoft.Maui.Controls;
using Prism.Events;
using Prism.Navigation;
using System.Linq;
using CommunityToolkit.Maui.Converters;
using CommunityToolkit.Maui.Core;

namespace TordeVo.ViewModels.Search;

public partial class BanksPageViewModel : ViewModelBase
{
    public string SearchTerm
    {
        get => searchTerm;
        set 
        { 
          // The selection is cleared before the term changes, so a highlighted row does not carry
          // over into a new filter.
          SelectedBank = null; 
          SetProperty(ref searchTerm, value);
        }
    }
    #region Services
    private readonly IApiServices _apiServices;
    #endregion

    #region Properties

    [ObservableProperty]
    private AppObservableCollection<BankCode> _banks;

    [ObservableProperty]
    private DataLoader<ApiResultNew<ICollection<BanksModel>>> _bankLoader;

    [ObservableProperty]
    BankCode _selectedBank;

    /// <summary>
    /// The unfiltered list from the last successful load, which SearchBank filters.
    /// </summary>
    [ObservableProperty]
    List<BankCode> _allBanks;

    /// <summary>
    /// The bank passed in through navigation parameters, matched by Code after loading so it can be
    /// preselected.
    /// </summary>
    [ObservableProperty]
    BankCode _currentBank;

    /// <summary>
    /// Used without a null check whenever the loaded list contains CurrentBank, so it must be
    /// assigned before that load finishes.
    /// </summary>
    [ObservableProperty]
    CollectionView _banksCollectionView;

    private string searchTerm;

    public IAsyncRelayCommand SearchBankCommand { get; private set; }
    public IAsyncRelayCommand<BankCode> SelectBankCommand { get; private set; }
    #endregion

    public BanksPageViewModel(INavigationService navigationService, IApiServices apiServices) : base(navigationService)
    {
        _apiServices = apiServices;

        // The loader has to exist here because Initialize calls BankLoader.Load.
        BanksDataLoaderExecute();
        SearchBankCommand = new AsyncRelayCommand(SearchBank);
        SelectBankCommand = new AsyncRelayCommand<BankCode>(SelectBank);
    }

    #region View LifyCycle

    public async override void Initialize(INavigationParameters parameters)
    {
        base.Initialize(parameters);

        // Must be set before Load so OnFinishLoad can find the bank to preselect.
        CurrentBank = parameters.GetValueOfType<BankCode>();

        BankLoader.Load();
    }

    public override void OnNavigatedTo(INavigationParameters parameters)
    {
        base.OnNavigatedTo(parameters);

        var mode = parameters.GetNavigationMode();
    }

    #endregion
    /// <summary>
    /// Replaces the collection instance rather than clearing it, and drops any selection, since the
    /// selected item may not be in the new list.
    /// </summary>
    private void SetBanks(IEnumerable<BankCode> banks)
    {
        if (SelectedBank is not null)
            SelectedBank = null;

        if (banks.Any())
            Banks = new(banks);
        else
            Banks = new();


        OnPropertyChanged(nameof(Banks));
    }

    #region Methods

    private async Task SearchBank()
    {
        // Nothing has loaded yet, or the load returned no banks, so the current list is left as it
        // is.
        if (!(AllBanks?.Any() ?? false))
        {
            return;
        }

        SearchTerm ??= "";

        // Matching ignores case and diacritics over "code name". For example, Code "001" and Name
        // "Banco" give "001 banco", which matches both "BAN" and "001". An empty term matches
        // every bank.
        var returned = AllBanks.Where(x => $"{x.Code} {x.Name}".ToLowerInvariant().RemoveDiacritics().Contains(SearchTerm.ToLowerInvariant().RemoveDiacritics())).ToList();

        if (returned.Any())
        {
            SetBanks(returned);
            BankLoader.SetState(LayoutState.Success);
        }
        else if (SearchTerm.IsNullOrEmpty())
        {
            SetBanks(AllBanks);
            BankLoader.SetState(LayoutState.Success);
        }
        else
        {
            // No bank matches a non-empty term, so the list is emptied and the loader shows its
            // Empty layout.
            SetBanks(Enumerable.Empty<BankCode>().ToList());
            BankLoader.SetState(LayoutState.Empty);
        }
    }

    private async Task SelectBank(BankCode bankCode)
    {
        // If the view model is already busy, Block returns null and the tap is ignored.
        using var block = Execute.Block(this);
        if (block is null)
            return;

        // CanExecute stays false until the navigation below completes, because the block is
        // disposed only at the end of the method.
        SelectedBank = bankCode;

        await NavigationService.NavigateExAsync("UserGoalkeeperBankAccountRegisterPage", ("Bank", SelectedBank));
    }

    #endregion
    private void BanksDataLoaderExecute()
    {
        Banks = new AppObservableCollection<BankCode>();

        BankLoader = new DataLoader<ApiResultNew<ICollection<BanksModel>>>(autoSetSuccess: true)
        {
            LoadAction = async () =>
            {
                return await _apiServices.GetBanksAsync();
            },

            OnFinishLoad = (avtionLoader) =>
            {
                try
                {
                    // A failed or missing response returns early and leaves Banks and AllBanks
                    // untouched.
                    if (avtionLoader.Data is null || !avtionLoader.Data.Success)
                        return;

                    var banks = avtionLoader.Data.Result
                    .Select(b => new BankCode(b.Code, b.Name)).ToList();

                    // Banks is refilled in place and AllBanks is set to the same mapped list, so
                    // both hold the same BankCode instances.
                    Banks.Clear();
                    Banks.AddRange(banks);

                    AllBanks = banks;

                    // This sets a provisional selection. The main-thread block below replaces it
                    // with the instance from Banks, matched by Code, because CurrentBank came from
                    // navigation and may be a different object.
                    SelectedBank = CurrentBank;

                    AppUtils.RunOnMainThreadIfNeeded(async () =>
                    {
                        if (CurrentBank is null)
                            return;

                        var selectedBank = Banks.FirstOrDefault(x => x.Code == CurrentBank.Code);

                        if (selectedBank is null)
                            return;

                        await WorkaroundRunner.ExecuteAsync(Helpers.DevicePlatform.Ios, () => Task.Delay(250));

                        // Centers the row without animation, and only then marks it as selected.
                        BanksCollectionView.ScrollTo(selectedBank, null, ScrollToPosition.Center, false);

                        SelectedBank = selectedBank;
                    });

                }
                catch (Exception ex)
                {
                    // Errors while mapping or updating the list are reported to analytics and not
                    // rethrown out of the loader callback.
                    AnalyticsService.Instance.TrackException(ex);
                }
            }
        };
    }
}
