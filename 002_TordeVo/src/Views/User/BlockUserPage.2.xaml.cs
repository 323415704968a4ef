/*
 * Sets up the page for blocking users: it binds the page to its view model, starts loading the
 * user's goalkeepers, and builds a themed search box shown in the navigation bar. Tab changes from
 * either the segmented control or the carousel go through one SelectTabCommand. Each of the two
 * goalkeeper lists shows the state, error and retry action of its own loader.
 */
using CommunityToolkit.Maui.Converters;
using TordeVo.Controls;
using TordeVo.ViewModels.User;
using MauiControls = Microsoft.Maui.Controls;

namespace TordeVo.Views.User;

public partial class BlockUserPage : AppContentPage
{
    public BlockUserPage(BlockUserPageViewModel viewModel)
    {
        InitializeComponent();

        BindingContext = viewModel;

        // Loading starts as soon as the page is built, with no command parameter.
        viewModel.MyGoalkeepersLoader.LoadCommand.Execute(null);

        // These lambda bindings read from the BindingContext set above, so they track whichever
        // view model it holds.
        SetBinding(PageGoBackCommandProperty, static (BlockUserPageViewModel vm) => vm.PageGoBackCommand);
        SetBinding(SearchCommandProperty, static (BlockUserPageViewModel vm) => vm.SearchCommand);

        var searchEntry = new MauiControls.Entry
        {
            Placeholder = ApplicationStrings.Search
        };

        // Entry.Text binds two-way by default, so typing updates SearchTerm and changes to
        // SearchTerm update the box.
        searchEntry.SetBinding(MauiControls.Entry.TextProperty,
            static (BlockUserPageViewModel vm) => vm.SearchTerm);

        // The first color is for the light theme and the second for the dark one: dark text on
        // white in light mode, the reverse in dark mode.
        searchEntry.SetAppThemeColor(MauiControls.Entry.TextColorProperty, AppStyles.PrimaryDark, AppStyles.White);
        searchEntry.SetAppThemeColor(MauiControls.Entry.BackgroundColorProperty, AppStyles.White, AppStyles.PrimaryDark);

        // The back action of this custom section runs SearchCommand, while the page's own back
        // command stays bound to PageGoBackCommand.
        NavigationBar.CustomGoBackSection = new()
        {
            SearchEntry = searchEntry,
            AccentColor = AppStyles.PrimaryLite,
            IndicatorColor = AppStyles.PrimaryDark,
            GoBackCommand = viewModel.SearchCommand
        };

        BindingContext = viewModel;

        // Tapping a segment and swiping the carousel both run SelectTabCommand, which keeps
        // SelectedTabIndex as the single tab state.
        CustomSegmentedControl.SetBinding(Plugin.Segmented.Control.SegmentedControl.SelectedSegmentProperty, static (BlockUserPageViewModel vm) => vm.SelectedTabIndex);
        CustomSegmentedControl.SetBinding(Plugin.Segmented.Control.SegmentedControl.SegmentSelectedCommandProperty, static (BlockUserPageViewModel vm) => vm.SelectTabCommand);
        TabsContent.SetBinding(MauiControls.CarouselView.CurrentItemChangedCommandProperty, static (BlockUserPageViewModel vm) => vm.SelectTabCommand);

        // The retry action reruns the same loader's LoadCommand.
        AllBlockedGoalkeepersCollectionView.SetBinding(StateContainer.StateProperty, static (BlockUserPageViewModel vm) => vm.BlockedGoalkeepersLoader.State);
        AllBlockedGoalkeepersCollectionView.SetBinding(StateContainer.ErrorProperty, static (BlockUserPageViewModel vm) => vm.BlockedGoalkeepersLoader.Error);
        AllBlockedGoalkeepersCollectionView.SetBinding(StateContainer.RetryCommandProperty, static (BlockUserPageViewModel vm) => vm.BlockedGoalkeepersLoader.LoadCommand);
        AllBlockedGoalkeepersCollectionView.SetBinding(MauiControls.ItemsView.ItemsSourceProperty, static (BlockUserPageViewModel vm) => vm.BlockedGoalkeepers);

        MyGoalkeepersCollectionView.SetBinding(StateContainer.StateProperty, static (BlockUserPageViewModel vm) => vm.MyGoalkeepersLoader.State);
        MyGoalkeepersCollectionView.SetBinding(StateContainer.ErrorProperty, static (BlockUserPageViewModel vm) => vm.MyGoalkeepersLoader.Error);
        MyGoalkeepersCollectionView.SetBinding(StateContainer.RetryCommandProperty, static (BlockUserPageViewModel vm) => vm.MyGoalkeepersLoader.LoadCommand);
        MyGoalkeepersCollectionView.SetBinding(MauiControls.ItemsView.ItemsSourceProperty, static (BlockUserPageViewModel vm) => vm.MyGoalkeepers);
    }
}
