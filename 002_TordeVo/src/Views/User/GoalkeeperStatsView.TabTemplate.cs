/*
 * Builds the control template for tab items: a rounded border holding a label, with text, font
 * size and colors bound to the templated tab item's properties. Selection triggers read the item's
 * IsSelected value to make the label bold and recolor it and to switch the border between a
 * theme-dependent color and transparent. The theme colors are looked up first in this view's
 * resources and then in the application's resources.
 */
using CommunityToolkit.Maui.Converters;
using Microsoft.Maui.Controls.Shapes;

namespace TordeVo.Views.User;

public partial class GoalkeeperStatsView : ContentView
{
    private ControlTemplate CreateTabItemTemplate()
    {
        // The factory runs once per tab item, so every item gets its own label, border and
        // triggers.
        return new ControlTemplate(() =>
        {
            var label = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            label.SetBinding(Label.FontSizeProperty, FromTemplatedParent("LabelSize"));
            label.SetBinding(Label.TextProperty, FromTemplatedParent("Label"));
            label.SetBinding(Label.TextColorProperty, FromTemplatedParent("UnselectedLabelColor"));

            var labelSelectedTrigger = new DataTrigger(typeof(Label))
            {
                Binding = FromTemplatedParent("IsSelected"),
                Value = true
            };
            labelSelectedTrigger.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold });
            // The selected color is a binding to the tab item, not a fixed value.
            labelSelectedTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = FromTemplatedParent("SelectedLabelColor") });
            label.Triggers.Add(labelSelectedTrigger);

            // Red shows only while IsSelected matches neither trigger value; true or false always
            // overrides it. InputTransparent lets taps pass through to the tab item.
            var border = new Border
            {
                Padding = new Thickness(0),
                BackgroundColor = Colors.Red,
                HeightRequest = 50,
                InputTransparent = true,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(8) }
            };

            // Both lookups happen when the template is built and are captured by the converter;
            // either may be null.
            var darkColor = FindResource("Color4Dark");
            var lightColor = FindResource("Color4Light");

            var selectedTrigger = new DataTrigger(typeof(Border))
            {
                Binding = FromTemplatedParent("IsSelected"),
                Value = true
            };
            selectedTrigger.Setters.Add(new Setter
            {
                Property = VisualElement.BackgroundColorProperty,
                Value = new Binding(
                    nameof(Application.RequestedTheme),
                    converter: new FuncConverter<AppTheme, object>(theme => theme == AppTheme.Dark ? darkColor : lightColor),
                    source: Application.Current)
            });
            border.Triggers.Add(selectedTrigger);

            var unselectedTrigger = new DataTrigger(typeof(Border))
            {
                Binding = FromTemplatedParent("IsSelected"),
                Value = false
            };
            unselectedTrigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Colors.Transparent });
            border.Triggers.Add(unselectedTrigger);

            border.Content = label;
            return border;
        });
    }

    private static Binding FromTemplatedParent(string path)
    {
        return new Binding(path, source: RelativeBindingSource.TemplatedParent);
    }

    private object FindResource(string key)
    {
        if (Resources.TryGetValue(key, out var value))
            return value;

        // The comparison with true yields null when there is no current application or the key is
        // missing.
        return Application.Current?.Resources.TryGetValue(key, out value) == true ? value : null;
    }
}
