/*
 * Builds the wallet history of one month. Picking a year or a month, refreshing and
 * SetDefaultSelectionAsync each reload through LoadAsync. LoadAsync fetches the statement and the
 * cashback entries of that month together and merges them into one list. Cashback entries are
 * turned into wallet entries marked as cashback, so both kinds display alike. A failed statement
 * shows an alert, but the cashback entries still show.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using LocalizationResourceManager.Maui;
using Prism.Navigation;
using TordeVo.Common;
using TordeVo.Models.GeneralApiModels;
using TordeVo.Services;
using TordeVo.Services.ApiConnection;
using TordeVo.Services.ApiConnection.Interfaces;

namespace TordeVo.ViewModels.User;

/// <summary>
/// The wallet's statement and cashback entries of the chosen month, newest first; a row's tap shows its detail.
/// </summary>
public partial class MyWalletHistoryPageViewModel : ViewModelBase
{
    private readonly IApiServices _apiServices;
    private readonly ILocalizationResourceManager _loc;

    [ObservableProperty] private ObservableCollection<NameValueInt> _dates;
    [ObservableProperty] private ObservableCollection<NameValueInt> _months;
    [ObservableProperty] private ObservableCollection<WalletEntryModelWrapper> _userTransactionsDisplay = new();
    [ObservableProperty] private int _selectedYear;
    [ObservableProperty] private int _selectedMonth;
    [ObservableProperty] private bool _isRefreshing;

    public MyWalletHistoryPageViewModel(INavigationService navigationService, IApiServices apiServices, ILocalizationResourceManager loc)
        : base(navigationService)
    {
        _apiServices = apiServices;
        _loc = loc;
        // The statement starts in 2016 (as the wallet's banner reads it).
        Dates = new(Enumerable.Range(2016, DateTime.Today.Year - 2015).Reverse().Select(y => new NameValueInt(y.ToString(), y)));
        // Each label is localized under "Month" plus the invariant English month name, such as
        // "MonthJanuary", with values 1 to 12.
        Months = new(Enumerable.Range(1, 12).Select(m => new NameValueInt(_loc["Month" + CultureInfo.InvariantCulture.DateTimeFormat.GetMonthName(m)], m)));
    }

    /// <summary>The current month, loaded.</summary>
    public Task SetDefaultSelectionAsync()
    {
        // Year and month are set before loading, because LoadAsync reads both to build its range.
        SelectedYear = DateTime.Today.Year;
        SelectedMonth = DateTime.Today.Month;
        return LoadAsync();
    }

    [RelayCommand]
    private Task SelectYear(NameValueInt year)
    {
        // Only the year changes, and the month picked before is kept.
        SelectedYear = year.Value;
        return LoadAsync();
    }

    [RelayCommand]
    private Task SelectMonthYear(NameValueInt month)
    {
        SelectedMonth = month.Value;
        return LoadAsync();
    }

    [RelayCommand]
    private Task Refresh() => LoadAsync();

    [RelayCommand]
    private Task ShowDetail(WalletEntryModelWrapper entry)
    {
        var item = entry.Item;
        // A null Amount shows as zero, formatted as currency in the current UI culture. The date
        // is local time in the short "g" pattern.
        return AppDialogService.ShowAlertAsync(string.Format(_loc["WalletHistoryDetailFormat"], item.Description,
            item.EventDate.LocalDateTime.ToString("g"), (item.Amount ?? 0).ToString("C", CultureInfo.CurrentUICulture)), _loc["MyWalletHistory"]);
    }

    private async Task LoadAsync()
    {
        // Set here as well, so the spinner shows for a year or month pick and not only for
        // pull-to-refresh.
        IsRefreshing = true;
        var start = new DateTime(SelectedYear, SelectedMonth, 1);
        // This is the last second of the month. For December, AddMonths goes into January of the
        // next year, and taking one second off lands back on the last second of December.
        var end = start.AddMonths(1).AddSeconds(-1);
        var statement = _apiServices.GetWalletStatementAsync(start, end, "", "");
        var cashback = _apiServices.GetCashbackEntriesAsync(start, end);
        // Both calls start before either is awaited, so they run at once. After WhenAll, reading
        // Result does not block.
        await Task.WhenAll(statement, cashback);

        if (!statement.Result.Success)
            await AppDialogService.ShowAlertAsync(statement.Result.Message, _loc["WalletLoadBalanceErrorTitle"]);
        // A null result from either call counts as empty.
        var entries = (statement.Result.Result ?? []).Concat((cashback.Result.Result ?? []).Select(c => new WalletEntryModel
        {
            EventDate = c.EventDate, Amount = c.Amount, Description = c.Description, EntryType = WalletEntryModelTypeApp.Cashback
        }));
        // Statement and cashback entries are interleaved by date, newest first.
        UserTransactionsDisplay = new(entries.OrderByDescending(e => e.EventDate).Select(e => new WalletEntryModelWrapper(e)));
        IsRefreshing = false;
    }
}
