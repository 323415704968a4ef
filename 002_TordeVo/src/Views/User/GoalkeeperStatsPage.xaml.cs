/*
 * Defers building the goalkeeper stats view until the page appears, then loads that view and asks
 * the view model for its initial data on the main thread.
 */
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Xaml;
using TordeVo.AppConfig;
using TordeVo.Behaviors;
using TordeVo.Controls;
using TordeVo.Resources.Fonts;
using LocalizationResourceManager.Maui;
using Prism.Mvvm;
using Prism.Navigation.Xaml;
using TordeVo.ViewModels.User;

namespace TordeVo.Views.User;
public partial class GoalkeeperStatsPage : AppContentPage
{
    public GoalkeeperStatsPage()
    {
        AppUtils.StartMeasureTime();

        InitializeComponent();
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();

        // Skipped once the lazy view reports loaded, so a later appearance does not rebuild it or
        // reload data.
        if (!LazyGoalkeeperStatsView.IsLoaded)
        {
            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                await Task.Delay(80);
                // The view loads before the data request; if ViewModel is not a
                // GoalkeeperStatsPageViewModel, the data call is skipped.
                LazyGoalkeeperStatsView.LoadView();
                (ViewModel as GoalkeeperStatsPageViewModel)?.LoadInitialData();
            });
        }
    }
}
