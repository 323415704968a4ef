/*
 * Code-behind that, once its view model is bound, hands it delegates and the places list so the
 * view model can drive page controls. List selection, SelectItem and DeselectItem keep
 * SelectedMyPlace and the list's selection matched. Leaving the page hides the search panel.
 */
using TordeVo.Controls;
using TordeVo.Helpers;
using TordeVo.ViewModels.Convocation;
using DevicePlatform = TordeVo.Helpers.DevicePlatform;

namespace TordeVo.Views.Convocation;

public partial class ConvocationPlacePage : AppContentPage
{
    private ConvocationPlacePageViewModel _vm;

    public ConvocationPlacePage()
    {
        InitializeComponent();

        // The icon text is one value while the entry holds non-whitespace text, and the other when
        // it is empty or whitespace.
        SearchEntry.TextChanged += (s, e) =>
        {
            IconSearch.Text = !string.IsNullOrWhiteSpace(SearchEntry.Text) ? "E" : "B";
        };
    }

    protected override void OnBindingContextChanged()
    {
        // Nothing is wired for any other context type, so _vm keeps its previous value or stays
        // null.
        if (BindingContext is ConvocationPlacePageViewModel vm)
        {
            _vm = vm;

            _vm.UnfocusSearchEntry = () => { SearchEntry.Unfocus(); };
            _vm.MyPlacesList = MyPlacesList;

            _vm.HideSearchPanel = HideSearchPanel;

            _vm.AdjustTaskLoaderMargin = () =>
            {
                // The larger bottom margin applies only while the bottom button is visible,
                // matching what a list selection sets.
                if (BorderButton.IsVisible)
                    TaskLoaderView.Margin = new Thickness(0, 46, 0, 82);
            };
        }

        base.OnBindingContextChanged();
    }

    private async void HideSearchPanel()
    {
        // This task is not awaited, so SearchTerm is cleared first and the panel flag about 200 ms
        // later.
        Task.Run(async () =>
        {
            await Task.Delay(200);

            _vm.IsShowingSearch = false;
        });

        _vm.SearchTerm = "";

        // Teve que colocar isso pra ocultar mas mostrar de novo o teclado se não der um delay
        await WorkaroundRunner.ExecuteAsync(DevicePlatform.Android, () => Task.Delay(10),
            "Oculta mas mostra de novo o teclado se não der um delay");
    }

    protected override void OnDisappearing()
    {
        HideSearchPanel();
        base.OnDisappearing();
    }

    private void MyPlacesList_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        SearchEntry.Unfocus();
        TaskLoaderView.Margin = new Thickness(0, 46, 0, 82);
        BorderButton.IsVisible = true;
    }

    public void SelectItem(PlaceResult place)
    {
        _vm.SelectedMyPlace = place;
        MyPlacesList.SelectedItem = place;
    }

    public void DeselectItem(PlaceResult place)
    {
        _vm.SelectedMyPlace = null;
        MyPlacesList.SelectedItem = null;
    }
}
