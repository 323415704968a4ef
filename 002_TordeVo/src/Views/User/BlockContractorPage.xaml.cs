/*
 * Code-behind for a page whose search panel slides in from off-screen and back out. It syncs with
 * the view model through IsShowingSearch, SearchTerm and a HideSearchPanel callback. _vm is set
 * only when a BlockContractorPageViewmodel becomes the binding context.
 */
using System.Threading.Tasks;
using TordeVo.Controls;
using TordeVo.Helpers;
using TordeVo.ViewModels.User;
using Microsoft.Maui.Devices;

namespace TordeVo.Views.User;
public partial class BlockContractorPage : AppContentPage
{
    private BlockContractorPageViewmodel _vm;

    public BlockContractorPage()
    {
        InitializeComponent();

        //pra não aparecer a caixa de pesquisa antes do bindingcontext ser definido, a gente
        //esconde ela fora da tela
        SearchPanel.TranslationX = DeviceDisplay.MainDisplayInfo.Width;
    }

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();

        if(BindingContext is BlockContractorPageViewmodel viewModel)
        {
            _vm = viewModel;
            // Lets the view model close the panel itself, with the same slide-out and reset as the
            // cancel button.
            _vm.HideSearchPanel = HideSearchPanel;
        }
    }

    async void Search_Tapped(System.Object sender, System.EventArgs e)
    {
        // The flag is set 150 ms into the 250 ms slide, without waiting for it.
        _ = Task.Run(async () =>
        {
            await Task.Delay(150);
            _vm.IsShowingSearch = true;
        });

        await SearchPanel.TranslateTo(0, 0, 250);
        SearchEntry.Focus();
    }

    async void Cancel_Tapped(object sender, System.EventArgs e)
{
        HideSearchPanel();
    }

    async void HideSearchPanel()
    {
        _ = Task.Run(async () =>
        {
            await Task.Delay(200);
            _vm.IsShowingSearch = false;
        });

        // Uses the same width as the constructor, so the panel returns to its hidden spot before
        // the term is cleared.
        await SearchPanel.TranslateTo(DeviceDisplay.MainDisplayInfo.Width, 0, 250);
        _vm.SearchTerm = "";

        await WorkaroundRunner.ExecuteAsync(TordeVo.Helpers.DevicePlatform.Android, () => Task.Delay(10), 
            "Oculta mas mostra de novo o teclado se não der um delay");            
        SearchEntry.Unfocus();
    }

    protected override void OnDisappearing()
    {
        // Closes the panel on leaving, so it starts hidden when the page returns.
        HideSearchPanel();
        base.OnDisappearing();
    }
}
