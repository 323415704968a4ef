/*
 * Defines two nested controls inside the partial NumView, a bordered, slightly rounded pane and a
 * black label, each setting its look in its constructor so every new instance starts with the same
 * defaults.
 */
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui.Layouts;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using PancakeView;



namespace TordeVo.Controls;

[ContentProperty(nameof(NumContent))]
public partial class NumView
{
    public partial class EpPane : PancakeView.PancakeView
    {
        public EpPane()
        {
            BackgroundColor = Colors.WhiteSmoke;
            // With the shadow off, the gray border is the pane's only outline.
            HasShadow = false;
            Border = new Border { Color = Colors.Gray };
            CornerRadius = new CornerRadius(3);
            Padding = new Thickness(4);
        }
    }

    public partial class EpLabel : Label
    {
        public EpLabel()
        {
            TextColor = Colors.Black;
            // The size comes from the shared Fonts.Size.Base value, not a literal.
            FontSize = TordeVo.Controls.Fonts.Size.Base;
            VerticalOptions = LayoutOptions.Center;
        }
    }
}
