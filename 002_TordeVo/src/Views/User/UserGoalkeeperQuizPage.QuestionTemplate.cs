/*
 * Builds the template for one quiz question: a label bound to the item's Question text above a
 * single-select list of its Answers. The list's selection is bound two-way to the page view model,
 * not to the question item, and answer rows come from CreateAnswerTemplate.
 */
using TordeVo.Controls;
using TordeVo.ViewModels.User;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace TordeVo.Views.User;

public partial class UserGoalkeeperQuizPage : AppContentPage
{
    private DataTemplate CreateQuestionTemplate()
    {
        return new DataTemplate(() =>
        {
            var question = new Label
            {
                Margin = new Thickness(15, 45, 15, 10),
                Padding = new Thickness(0),
                FontSize = AppConfig.FontSizes.Extra
            };
            question.SetBinding(Label.TextProperty, "Question");

            // MeasureAllItems measures every answer row on its own, so answers of different
            // lengths get their own heights.
            var answers = new CollectionView
            {
                Margin = new Thickness(15, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ItemSizingStrategy = ItemSizingStrategy.MeasureAllItems,
                SelectionMode = SelectionMode.Single,
                VerticalOptions = LayoutOptions.Start,
                ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical)
                {
                    ItemSpacing = 5
                },
                ItemTemplate = CreateAnswerTemplate()
            };
            Grid.SetRow(answers, 1);
            answers.SetBinding(ItemsView.ItemsSourceProperty, "Answers");
            // The source is the nearest ancestor whose binding context is a
            // UserGoalkeeperQuizPageViewModel, so each question's list reads and writes that view
            // model's SelectedAnswer.
            answers.SetBinding(SelectableItemsView.SelectedItemProperty,
                new Binding("SelectedAnswer", BindingMode.TwoWay,
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext,
                        typeof(UserGoalkeeperQuizPageViewModel))));

            var layout = new StackLayout();
            layout.Children.Add(question);
            layout.Children.Add(answers);

            return new ViewCell { View = layout };
        });
    }
}
