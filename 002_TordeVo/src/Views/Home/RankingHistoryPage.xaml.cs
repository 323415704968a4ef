using Prism.Navigation;
using TordeVo.Controls;
using TordeVo.ViewModels;

namespace TordeVo.Views.Home;

public partial class RankingHistoryPage : AppContentPage, INavigatedAware
{
	public RankingHistoryPage()
	{
		InitializeComponent();
	}

	/// <summary>The view model shows and hides the filters through these actions.</summary>
	protected override void OnBindingContextChanged()
	{
		base.OnBindingContextChanged();
		if (BindingContext is not RankingHistoryPageViewModel viewModel)
			return;
		viewModel.HideFilter = () => FilterPanel.IsVisible = false;
		viewModel.ShowFilter = () => FilterPanel.IsVisible = true;
		viewModel.ToggleFilter = () => FilterPanel.IsVisible = !FilterPanel.IsVisible;
	}

	/// <summary>
	/// The filters start at the current year and month; coming back from the state or city page
	/// keeps them.
	/// </summary>
	public void OnNavigatedTo(INavigationParameters parameters)
	{
		if (parameters.GetNavigationMode() != NavigationMode.Back)
			((RankingHistoryPageViewModel)BindingContext).ClearFilters();
	}

	public void OnNavigatedFrom(INavigationParameters parameters)
	{
	}
}
