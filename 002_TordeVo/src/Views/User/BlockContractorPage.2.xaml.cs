/*
 * Builds in code the row template for the blocked-contractor list and assigns it to BlockedList
 * once the XAML has loaded. Each row is a themed grid holding a touchable border. The border's tap
 * command is the view model's UnblockCommand, and the row's own item is passed as the parameter.
 * Inside the border, a three-column grid shows a circular avatar over a grey ellipse, followed by
 * the contractor's full name.
 */
using TordeVo.Controls;
using CommunityToolkit.Maui.Converters;
using TordeVo.Models.GeneralApiModels;
using TordeVo.ViewModels.User;
using LocalizationResourceManager.Maui;
using Microsoft.Maui.Controls.Xaml;

namespace TordeVo.Views.User;

public partial class BlockContractorPage : AppContentPage
{
    /// <summary>
    /// Factory template: the list runs the lambda for each row it realizes, so every row gets its
    /// own fresh set of views.
    /// </summary>
    DataTemplate dataTemplate;

    public BlockContractorPage()
    {
        dataTemplate = new DataTemplate(() =>
        {
            // Resource lookups are direct casts, so a missing key throws only when a row is first
            // built, not at page construction.
            var grid = new Grid() { Padding = (Thickness)Application.Current.Resources["IosMarginBug"] };
            // Background follows the app theme, switching between the light and dark resource
            // colours.
            grid.SetAppThemeColor(Grid.BackgroundColorProperty, (Color)Application.Current.Resources["Color4Light"], (Color)Application.Current.Resources["Color4Dark"]);

            var border = new Border() { };
            // The row's BindingContext is the list item, so the command is found on the nearest
            // ancestor whose context is BlockContractorPageViewmodel.
            border.SetBinding(TordeVo.Behaviors.TouchEffect.CommandProperty,
                              new Binding()
                              {
                                  Source = new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(BlockContractorPageViewmodel)),
                                  Path = nameof(BlockContractorPageViewmodel.UnblockCommand)
                              });
            // Path "." binds the row's item itself, so UnblockCommand receives the tapped
            // contractor.
            border.SetBinding(TordeVo.Behaviors.TouchEffect.CommandParameterProperty, new Binding()
            {
                Path = ".",
                Source = null,
                Mode = BindingMode.Default,
                TargetNullValue = null,
                FallbackValue = null,
                StringFormat = null,
                Converter = null,
                ConverterParameter = null,
            });
            border.Style = (Style)Application.Current.Resources["BorderMenuTouch"];

            // Column widths: 50 for the avatar, star for the name (it takes the remaining width),
            // and an auto column that this template leaves empty.
            var grid0 = new Grid()
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition(){ Width = 50 },
                    new ColumnDefinition(){Width = GridLength.Star},
                    new ColumnDefinition(){Width = GridLength.Auto},
                },
            };

            var imageGrid = new Grid();

            // Both shapes are centred, so the 40-wide ellipse shows (40 − 38) / 2 = 1 unit of grey
            // rim around the 38-unit image.
            var svgBack = new Microsoft.Maui.Controls.Shapes.Ellipse()
            {
                StyleId = "SvgBack",
                Aspect = Stretch.Uniform,
                Fill = new SolidColorBrush(Color.FromArgb("#EEEEEE")),
                HeightRequest = default,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 40
            };
            imageGrid.Children.Add(svgBack);

            var svg = new FFImageLoading.Maui.SvgCachedImage()
            {
                StyleId = "Svg",
                DownsampleToViewSize = true,
                HeightRequest = 38,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 38,
                Triggers =
                {
                    new DataTrigger(typeof(FFImageLoading.Maui.SvgCachedImage))
                    {
                        // When ImageUrl is null or empty, the converter reports true and the
                        // setter supplies a translated source for the key PrisaviaLogoSource.
                        Binding = new Binding() { Path = nameof(BlacklistContractorModel.ImageUrl), Converter = new IsStringNullOrEmptyConverter() },
                        Value = "True",
                        Setters =
                        {
                            new Setter()
                            {
                                Property = FFImageLoading.Maui.SvgCachedImage.SourceProperty,
                                Value = ((IMarkupExtension<BindingBase>)new TranslateExtension() { Text = "PrisaviaLogoSource" }).ProvideValue(null)
                            }
                        },
                    }
                },
                Transformations = { new FFImageLoading.Transformations.CircleTransformation() { BorderSize = 0, BorderHexColor = "#000000" } },
            };
            // Rows that have an ImageUrl load their picture through this binding.
            svg.SetBinding(FFImageLoading.Maui.SvgCachedImage.SourceProperty, new Binding()
            {
                Path = nameof(BlacklistContractorModel.ImageUrl),
                Source = null,
                Mode = BindingMode.Default,
                TargetNullValue = null,
                FallbackValue = null,
                StringFormat = null,
                Converter = null,
                ConverterParameter = null,
            });
            imageGrid.Children.Add(svg);

            // No column is set, so the avatar stays in column 0.
            grid0.Children.Add(imageGrid);

            var label = new Label()
            {
                Style = (Style)Application.Current.Resources["LabelBold"],
                FontSize = 14,
                VerticalOptions = LayoutOptions.Center
            };
            // Placed in the star column, the name gets whatever width remains after the 50-unit
            // avatar column.
            Grid.SetColumn(label, 1);

            label.SetBinding(Label.TextProperty, new Binding()
            {
                Source = null,
                Path = nameof(BlacklistContractorModel.FullName),
                Converter = null,
                Mode = BindingMode.Default,
                TargetNullValue = null,
                FallbackValue = null,
                StringFormat = null,
                ConverterParameter = null
            });

            grid0.Children.Add(label);

            border.Content = (View)grid0;

            grid.Children.Add(border);
            return grid;
        });

        InitializeComponent();
        // Runs after InitializeComponent, because BlockedList is only assigned there; any template
        // set in XAML is replaced.
        BlockedList.ItemTemplate = dataTemplate;
    }
}
