/*
 * Builds, in code, the item template for a list of questions and answers: each item becomes an
 * expandable panel whose header shows Item.Pergunta and an icon, and whose body shows
 * Item.Resposta. The panel's open state is two-way bound to the item's IsSelected. Tapping the
 * header sends the item to the page view model's ExecuteCommand. The icon text follows the panel's
 * IsExpanded through data triggers. Colors and styles are read by key from the application
 * resources while the template is built, so those keys must already exist then.
 */
using CommunityToolkit.Maui.Views;
using TordeVo.Behaviors;
using TordeVo.ViewModels.Help;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace TordeVo.Views.Help
{
    public partial class FaqPage : global::TordeVo.Controls.AppContentPage
    {
        private sealed partial class nq
        {
            internal object LoadDataTemplate()
            {
                var expander = new Expander
                {
                    Margin = new Thickness(0.0, 0.0, 0.0, 0.0)
                };
                // Two-way, so opening the panel in the UI writes IsSelected back to the item, and
                // a change to IsSelected from code opens or closes it.
                expander.SetBinding(Expander.IsExpandedProperty, new Binding("IsSelected", BindingMode.TwoWay));
                // Two triggers, so an item whose Id matches either of the two ids gets a top gap
                // instead of the zero margin set above.
                expander.Triggers.Add(CreateFirstQuestionTrigger(FaqPageViewModel.FirstContratanteQuestionId));
                expander.Triggers.Add(CreateFirstQuestionTrigger(FaqPageViewModel.FirstGoalkeeperQuestionId));

                var header = new Border();
                // FindAncestorBindingContext takes the command from the first FaqPageViewModel
                // context up the tree, not from the item; the parameter "." then passes the item
                // itself.
                header.SetBinding(TouchEffect.CommandProperty, new Binding("ExecuteCommand",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(FaqPageViewModel))));
                header.SetBinding(TouchEffect.CommandParameterProperty, new Binding("."));
                // Same theme pair for the touch effect's normal color and the plain background, so
                // both states of the header show the same color.
                header.SetAppTheme(TouchEffect.NormalBackgroundColorProperty, Resource("Color4Light"), Resource("Color4Dark"));
                header.SetAppTheme(VisualElement.BackgroundColorProperty, Resource("Color4Light"), Resource("Color4Dark"));
                header.Style = (Style)Resource("BorderTouch");

                var headerGrid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition(GridLength.Star),
                        new ColumnDefinition(GridLength.Auto)
                    }
                };

                var question = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };
                question.SetBinding(Label.TextProperty, new Binding("Item.Pergunta"));
                headerGrid.Children.Add(question);

                var arrow = new Label
                {
                    FontSize = 18.0,
                    HorizontalOptions = LayoutOptions.End
                };
                Grid.SetColumn(arrow, 1);
                arrow.Style = (Style)Resource("IconFabric");
                // Starts with the same glyph the "False" trigger sets, so the icon is already
                // right for a closed panel.
                arrow.Text = "\uE70D";
                arrow.VerticalTextAlignment = TextAlignment.Center;
                arrow.Triggers.Add(CreateArrowTrigger("True", "\uE70E"));
                arrow.Triggers.Add(CreateArrowTrigger("False", "\uE70D"));
                headerGrid.Children.Add(arrow);

                header.Content = headerGrid;
                expander.Header = header;

                var body = new StackLayout
                {
                    Padding = new Thickness(15.0, 15.0)
                };
                body.SetAppTheme(VisualElement.BackgroundColorProperty, Resource("Color3Light"), Resource("Color3Dark"));

                var answer = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };
                answer.SetBinding(Label.TextProperty, new Binding("Item.Resposta"));
                body.Children.Add(answer);

                expander.Content = body;

                var root = new Grid();
                root.Children.Add(expander);
                return root;
            }

            /// <summary>
            /// Example: for an item whose Id equals FirstGoalkeeperQuestionId, this trigger sets
            /// the margin to (0, 10, 0, 0); every other item keeps its zero margin.
            /// </summary>
            private static DataTrigger CreateFirstQuestionTrigger(int questionId)
            {
                var trigger = new DataTrigger(typeof(Expander))
                {
                    Binding = new Binding("Item.Id"),
                    Value = questionId
                };
                trigger.Setters.Add(new Setter
                {
                    Property = View.MarginProperty,
                    Value = new Thickness(0.0, 10.0, 0.0, 0.0)
                });
                return trigger;
            }

            /// <summary>
            /// The source is the nearest Expander element rather than a binding context, so each
            /// icon tracks only the panel it sits in.
            /// </summary>
            private static DataTrigger CreateArrowTrigger(string isExpanded, string glyph)
            {
                var trigger = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("IsExpanded",
                        source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(Expander))),
                    Value = isExpanded
                };
                trigger.Setters.Add(new Setter
                {
                    Property = Label.TextProperty,
                    Value = glyph
                });
                return trigger;
            }

            private static object Resource(string key)
            {
                // Reads the application-level dictionary at the moment the template is built.
                return Application.Current.Resources[key];
            }
        }
    }
}
