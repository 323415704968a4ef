/*
 * Builds the page that lists blocked users and lets each one be unblocked. The constructor shows
 * the page and sets the injected view model as its binding context. The template method builds one
 * row per blocked entry: an avatar, the entry's name, and a touch command that reaches up to the
 * page's view model. FindResource looks up the styles, colors and padding the row uses, first in
 * the page's resources and then in the application's.
 */
using CommunityToolkit.Maui.Converters;
using FFImageLoading.Maui;
using FFImageLoading.Transformations;
using TordeVo.Behaviors;
using TordeVo.Controls;
using TordeVo.ViewModels.User;
using LocalizationResourceManager.Maui;
using Microsoft.Maui.Controls.Shapes;
using Sharpnado.Tasks;

namespace TordeVo.Views.User;
public partial class BlockUserPage : AppContentPage
{
    public BlockUserPage(BlockUserPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }

    private DataTemplate CreateBlockedGoalkeeperTemplate()
    {
        return new DataTemplate(() =>
        {
            var root = new Grid();
            root.SetValue(Layout.PaddingProperty, FindResource("IosMarginBug"));
            root.SetAppThemeColor(VisualElement.BackgroundColorProperty,
                (Color)FindResource("Color4Light"),
                (Color)FindResource("Color4Dark"));

            var border = new Border();
            // Inside a row the binding context is the list item, so the command comes from the
            // nearest ancestor whose binding context is a BlockUserPageViewModel.
            border.SetBinding(TouchEffect.CommandProperty, new Binding("UnblockCommand",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(BlockUserPageViewModel))));
            // The "." path passes the tapped item itself as the command parameter, so
            // UnblockCommand knows which entry to act on.
            border.SetBinding(TouchEffect.CommandParameterProperty, new Binding("."));
            border.Style = (Style)FindResource("BorderMenuTouch");

            // The 50-unit first column holds the avatar and the star column gives the name the
            // remaining width.
            var content = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition(new GridLength(50)),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto)
                }
            };

            var imageHolder = new Grid();

            var svgBack = new Ellipse
            {
                StyleId = "SvgBack",
                Aspect = Stretch.Uniform,
                Fill = new SolidColorBrush(Color.FromArgb("#EEEEEE")),
                HeightRequest = 0,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 40
            };
            imageHolder.Children.Add(svgBack);

            var svg = new SvgCachedImage
            {
                StyleId = "Svg",
                DownsampleToViewSize = true,
                HeightRequest = 38,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 38
            };
            svg.SetBinding(CachedImage.SourceProperty, "GoalkeeperImageUrl");

            // IsStringNullOrEmptyConverter turns a null or empty GoalkeeperImageUrl into true, and
            // the trigger compares that result with "True".
            var noImageTrigger = new DataTrigger(typeof(SvgCachedImage))
            {
                Binding = new Binding("GoalkeeperImageUrl", converter: new IsStringNullOrEmptyConverter()),
                Value = "True"
            };
            noImageTrigger.Setters.Add(new Setter
            {
                Property = CachedImage.SourceProperty,
                Value = ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = "PrisaviaLogoSource" }).ProvideValue(null)
            });
            svg.Triggers.Add(noImageTrigger);

            // Crops the image to a circle with no visible border so it sits inside the round
            // backdrop.
            svg.Transformations.Add(new CircleTransformation
            {
                BorderHexColor = "#000000",
                BorderSize = 0
            });
            imageHolder.Children.Add(svg);
            content.Children.Add(imageHolder);

            var name = new Label
            {
                FontSize = 14,
                Style = (Style)FindResource("LabelBold"),
                VerticalOptions = LayoutOptions.Center
            };
            // The image holder is left in column 0 by default, and the name goes in column 1.
            Grid.SetColumn(name, 1);
            name.SetBinding(Label.TextProperty, "NameAndNickName");
            content.Children.Add(name);

            border.Content = content;
            root.Children.Add(border);
            return root;
        });
    }

    /// <summary>
    /// Page resources win over application resources with the same key, and null comes back when
    /// neither has the key.
    /// </summary>
    private object FindResource(string key)
    {
        if (Resources.TryGetValue(key, out var value))
            return value;

        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            return value;

        return null;
    }
}
