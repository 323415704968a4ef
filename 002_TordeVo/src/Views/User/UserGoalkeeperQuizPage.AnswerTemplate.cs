/*
 * Builds the template for quiz answers: each item becomes a bound label inside a rounded,
 * theme-colored border, wrapped in a styled grid, with resources looked up on the page first and
 * then app-wide.
 */
using TordeVo.AppConfig;
using TordeVo.Controls;
using Microsoft.Maui.Controls.Shapes;

namespace TordeVo.Views.User;

public partial class UserGoalkeeperQuizPage : AppContentPage
{
    private DataTemplate CreateAnswerTemplate()
    {
        // The factory runs for each realized item, so every answer gets its own controls.
        return new DataTemplate(() =>
        {
            var answerText = new Label
            {
                StyleId = "AnswerText",
                FontSize = FontSizes.Normal
            };
            // Binding to "." shows the item itself as the text.
            answerText.SetBinding(Label.TextProperty, ".");

            var answer = new Border
            {
                StyleId = "Answer",
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(8, 8, 8, 8) },
                Content = answerText
            };
            answer.SetAppTheme<object>(
                VisualElement.BackgroundColorProperty,
                FindResource("Color1Light"),
                FindResource("Color1Dark"));

            var grid = new Grid
            {
                InputTransparent = false,
                Style = FindResource("QuestionContainer") as Style
            };
            grid.Children.Add(answer);
            return grid;
        });
    }

    private object FindResource(string key)
    {
        if (Resources.TryGetValue(key, out var value))
            return value;

        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            return value;

        return null;
    }
}
