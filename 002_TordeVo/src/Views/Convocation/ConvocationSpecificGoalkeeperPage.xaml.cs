using TordeVo.Helpers;
using TordeVo.ViewModels.Convocation;
using Microsoft.Maui.ApplicationModel;
using FFImageLoading.Maui;

namespace TordeVo.Views.Convocation;

public partial class ConvocationSpecificGoalkeeperPage : Controls.AppContentPage
{
    ConvocationSpecificGoalkeeperPageViewModel _vm;

    public ConvocationSpecificGoalkeeperPage()
    {
        InitializeComponent();

        // The panel starts off-screen to the right and slides in to X=0 when searching; hiding
        // slides it back to the same width.
        SearchPanel.TranslationX = DeviceDisplay.MainDisplayInfo.Width;
    }

    async void Search_Tapped(object sender, EventArgs e)
    {
        // Not awaited, so the 250 ms slide starts at once and IsShowingSearch flips about 150 ms
        // in, while the panel is still moving.
        Task.Run(
            async () =>
            {
                await Task.Delay(150);
                _vm.IsShowingSearch = true;
            });

        await SearchPanel.TranslateTo(0, 0, 250);
        SearchEntry.Focus();
    }

    async void Cancel_Tapped(object sender, EventArgs e)
    {
        HideSearchPanel();
    }

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();

        if (BindingContext is not ConvocationSpecificGoalkeeperPageViewModel vm)
            return;

        // The view model keeps the list and HideSearchPanel so it can close the panel itself; both
        // are refreshed whenever a matching BindingContext is set.
        _vm = vm;
        _vm.MyGoalkeepersList = MyGoalkeepersList;
        _vm.HideSearchPanel = HideSearchPanel;
        
    }

    async void HideSearchPanel()
    {
        MainThread.BeginInvokeOnMainThread(
            async () =>
            {
                // IsShowingSearch turns false 200 ms in, near the end of the 250 ms slide-out.
                await Task.Delay(200);
        
                _vm.IsShowingSearch = false;
            });
        
        await SearchPanel.TranslateTo(DeviceDisplay.MainDisplayInfo.Width, 0, 250);
            
        _vm.SearchTerm = "";

        // Workaround: simplesmente tirar o foco do Entry é que fechava o teclado, mas deixava "vazio" onde ele estava, bagunçando o RelativeLayout.
        // O jeito foi chamar um delay após esconder o teclado, assim ele mostra novamente só que em seguida esconde...
        await WorkaroundRunner.ExecuteAsync(Helpers.DevicePlatform.Android, () => Task.Delay(10), "Oculta mas mostra de novo o teclado se não der um delay");
            
        SearchEntry.Unfocus();
    }

    protected override void OnDisappearing()
    {
        // Leaving the page closes the panel and clears the search, so it comes back closed.
        HideSearchPanel();
        base.OnDisappearing();
    }
}
