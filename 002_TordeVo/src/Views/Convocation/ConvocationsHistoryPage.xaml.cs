using Microsoft.Maui.Layouts;
using TordeVo.ViewModels.Convocation;

namespace TordeVo.Views.Convocation;

public partial class ConvocationsHistoryPage : TordeVo.Controls.AppContentPage
{
    /// <summary>
    /// Runs on each binding context change; only a non-goalkeeper view model swaps the template,
    /// otherwise the list keeps its XAML template.
    /// </summary>
    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();
        // A contractor's history lists the goalkeepers he rated, each in the rating card.
        if (BindingContext is ConvocationsHistoryPageViewModel { IsGoalkeeper: false })
            HistoryList.ItemTemplate = (DataTemplate)Resources["GoalkeeperRateTemplate"];
    }

    // A swipe either way loads the history again.
    void OnSwipedLeft(object sender, SwipedEventArgs e) => (BindingContext as ConvocationsHistoryPageViewModel)?.LoadAsync();

    /// <summary>
    /// A different binding context makes either swipe do nothing.
    /// </summary>
    void OnSwipedRight(object sender, SwipedEventArgs e) => (BindingContext as ConvocationsHistoryPageViewModel)?.LoadAsync();
}
