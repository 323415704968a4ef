/*
 * Builds, in code, the view for one goal in a list: a two-row grid whose upper cell shows the
 * item's Title and SubTitle and responds to touch, and whose lower cell holds a separator line.
 * FindStyle supplies that line's style from resources.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using TordeVo.AppConfig;
using TordeVo.Behaviors;
using TordeVo.Controls;
using TordeVo.ViewModels.User;

namespace TordeVo.Views.User {
    public partial class GoalsPage : global::TordeVo.Controls.AppContentPage {
        private View CreateGoalItemView() {
            var container = new Grid {
                RowDefinitions = new RowDefinitionCollection { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Star) }
            };

            var content = new Grid {
                Padding = new Thickness(15, 10),
                ColumnDefinitions = new ColumnDefinitionCollection { new ColumnDefinition(GridLength.Auto) },
                ColumnSpacing = 0,
                RowDefinitions = new RowDefinitionCollection { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Star) }
            };
            // Each item's binding context is the goal itself, so the command is bound to the
            // nearest ancestor whose binding context is a GoalsPageViewModel. The "." binding
            // passes the whole goal as the command parameter.
            var pageContext = new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(GoalsPageViewModel));
            content.SetBinding(TouchEffect.CommandProperty, new Binding("SelectGoalCommand", source: pageContext));
            content.SetBinding(TouchEffect.CommandParameterProperty, new Binding("."));

            var title = new Label {
                FontAttributes = FontAttributes.Bold,
                FontSize = FontSizes.Normal
            };
            Grid.SetRow(title, 0);
            title.SetBinding(Label.TextProperty, new Binding("Title"));
            content.Children.Add(title);

            var subTitle = new Label {
                FontSize = FontSizes.Small
            };
            Grid.SetRow(subTitle, 1);
            subTitle.SetBinding(Label.TextProperty, new Binding("SubTitle"));
            content.Children.Add(subTitle);

            container.Children.Add(content);

            // The line sits in the star row under the content, so it takes whatever height is
            // left.
            var line = new Line();
            Grid.SetRow(line, 1);
            line.Style = FindStyle("Line");
            container.Children.Add(line);

            return container;
        }

        private Style FindStyle(string key) {
            // Page resources win over application resources. A missing key, or a value under the
            // key that is not a Style, gives null.
            if (Resources.TryGetValue(key, out var value))
                return value as Style;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value as Style;
            return null;
        }
    }
}
