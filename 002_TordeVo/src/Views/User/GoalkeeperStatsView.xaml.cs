/*
 * Code-behind for a tabbed goalkeeper statistics view: it templates the tabs and field-type list,
 * gives its view model a callback that resets tab selection, and opens the calendar drawer when
 * the fourth tab is chosen.
 */
using TordeVo.ViewModels.User;

namespace TordeVo.Views.User;

public partial class GoalkeeperStatsView : ContentView
{
    private GoalkeeperStatsPageViewModel _viewModel;

    private readonly object _lock = new object();

    public GoalkeeperStatsView()
    {
        InitializeComponent();

        foreach (var tab in TabHost.Tabs)
            tab.ControlTemplate = CreateTabItemTemplate();
        FieldTypes.ItemTemplate = CreateFieldTypeTemplate();

        this.TabHost.SelectedTabIndexChanged += this.TabHost_SelectedTabIndexChanged;
    }

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();

        lock (_lock)
        {
            if (this.BindingContext is GoalkeeperStatsPageViewModel viewModel)
            {
                _viewModel = viewModel;

                // Lets the view model reselect a tab without holding a reference to the view.
                _viewModel.UnselectAllTabs = this.UnselectAllTabs;
            }
            else
            {
                _viewModel = null;
            }
        }
    }

    private void TabHost_SelectedTabIndexChanged(object sender, Microsoft.Maui.Controls.SelectedPositionChangedEventArgs e)
    {
        // Position 3 is the fourth tab; the drawer flag is set only if it is not already true.
        if (e.SelectedPosition.Equals(3))
        {
            if (_viewModel.IsShowingCalendarDrawer != true)
                _viewModel.IsShowingCalendarDrawer = true;
        }
    }

    private void UnselectAllTabs(int selectedTab)
    {
        // Clearing to -1 first makes the next assignment a change even when selectedTab is already
        // selected.
        this.TabHost.SelectedIndex = -1;
        foreach (var tabItem in this.TabHost.Tabs)
        {
        }
        this.TabHost.SelectedIndex = selectedTab;
    }

    private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
    {
        this.CheckShouldCompare.IsChecked = !this.CheckShouldCompare.IsChecked;
    }
}
