/*
 * Slides a search panel in from the right edge and back out, delaying the view model's
 * IsShowingSearch flag against each 250 ms animation. The view model gets HideSearchPanel as a
 * callback so it can close the panel itself.
 */
using TordeVo.Controls;
using TordeVo.Helpers;
using TordeVo.ViewModels.User;

namespace TordeVo.Views.User;

public partial class BlockUserPage : AppContentPage
{
    private BlockUserPageViewModel _vm;
    public BlockUserPage()
    {
        InitializeComponent();
        // Starts the panel one display width to the right, off screen. HideSearchPanel returns it
        // to this same offset.
        SearchPanel.TranslationX = DeviceDisplay.MainDisplayInfo.Width;
    }
    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();
        if (BindingContext is BlockUserPageViewModel vm)
        {
            _vm = vm;
            _vm.HideSearchPanel = HideSearchPanel;
        }
    }
    private async void Search_Tapped(object sender, EventArgs e)
    {
        _ = Task.Run(async () =>
        {
            await Task.Delay(150);
            _vm.IsShowingSearch = true;
        });
        await SearchPanel.TranslateTo(0, 0, 250);
        SearchEntry.Focus();
    }
    private async void Cancel_Tapped(object sender, EventArgs e)
    {
        HideSearchPanel();
    }
    private async void HideSearchPanel()
    {
        _ = Task.Run(async () =>
        {
            await Task.Delay(200);
            _vm.IsShowingSearch = false;
        });

        await SearchPanel.TranslateTo(DeviceDisplay.MainDisplayInfo.Width, 0, 250);
        _vm.SearchTerm = "";
        // On Android only, waits 10 ms before unfocusing, so the keyboard does not hide and then
        // reappear.
        await WorkaroundRunner.ExecuteAsync(Helpers.DevicePlatform.Android, () => Task.Delay(10), "Oculta mas mostra de novo o teclado se não der um delay");
        SearchEntry.Unfocus();
    }
    protected override void OnDisappearing()
    {
        // Leaving the page closes the panel and clears the search term.
        HideSearchPanel();
        base.OnDisappearing();
    }
}
