/*
 * Builds, in code, the view for one list item: a round avatar beside a name, inside a touchable
 * bordered row. The item's binding context supplies ImageUrl and NameAndNickName. The tap command
 * comes from the enclosing BlockUserPageViewModel and receives the item itself as its parameter.
 * Styles and colors are looked up by key through a local search that falls back to application
 * resources.
 */
using CommunityToolkit.Maui.Converters;
using FFImageLoading.Maui;
using FFImageLoading.Transformations;
using TordeVo.Behaviors;
using TordeVo.Controls;
using TordeVo.ViewModels.User;
using LocalizationResourceManager.Maui;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;

namespace TordeVo.Views.User
{
    public partial class BlockUserPage : AppContentPage
    {
        private sealed partial class mp
        {
            internal object LoadDataTemplate()
            {
                // Searches parentValues in order and returns the first match in a VisualElement's
                // own Resources, skipping non-visual entries. If none holds the key, the
                // application-wide dictionary is indexed directly.
                object FindResource(string key)
                {
                    foreach (var parent in parentValues)
                    {
                        if (parent is VisualElement element && element.Resources.TryGetValue(key, out var value))
                            return value;
                    }
                    return Application.Current.Resources[key];
                }

                var avatarImage = new SvgCachedImage
                {
                    HeightRequest = 38, WidthRequest = 38, DownsampleToViewSize = true,
                    HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center
                };
                avatarImage.SetBinding(CachedImage.SourceProperty, new Binding("ImageUrl"));
                // When the converter reports ImageUrl null or empty, the trigger replaces the
                // bound source with the localized value for "PrisaviaLogoSource". A non-empty URL
                // keeps the binding.
                avatarImage.Triggers.Add(new DataTrigger(typeof(SvgCachedImage))
                {
                    Binding = new Binding("ImageUrl", converter: new IsStringNullOrEmptyConverter()),
                    Value = "True",
                    Setters = { new Setter { Property = CachedImage.SourceProperty, Value = ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = "PrisaviaLogoSource" }).ProvideValue(null) } }
                });
                // Crops the loaded image to a circle so it sits over the ellipse drawn behind it.
                avatarImage.Transformations.Add(new CircleTransformation { BorderHexColor = "#000000", BorderSize = 0 });

                var nameLabel = new Label
                {
                    FontSize = 14, Style = (Style)FindResource("LabelBold"), VerticalOptions = LayoutOptions.Center
                };
                nameLabel.SetBinding(Label.TextProperty, new Binding("NameAndNickName"));
                // Column 1 is the star column, so the name takes the width left after the 50-unit
                // column and the auto column.
                Grid.SetColumn(nameLabel, 1);

                var border = new Border
                {
                    Style = (Style)FindResource("BorderMenuTouch"),
                    Content = new Grid
                    {
                        ColumnDefinitions = new Microsoft.Maui.Controls.ColumnDefinitionCollection(new Microsoft.Maui.Controls.ColumnDefinition[]
                        {
                            new Microsoft.Maui.Controls.ColumnDefinition(50),
                            new Microsoft.Maui.Controls.ColumnDefinition(GridLength.Star),
                            new Microsoft.Maui.Controls.ColumnDefinition(GridLength.Auto)
                        }),
                        Children = {
                            new Grid { Children =
                                {
                                    new Ellipse
                                    {
                                        Fill = new SolidColorBrush(Color.FromArgb("EEEEEE")),
                                        HeightRequest = 0, WidthRequest = 40, Aspect = Stretch.Uniform,
                                        HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center
                                    },
                                    avatarImage
                                }
                            },
                            nameLabel
                        }
                    }
                };
                // The item's binding context is the list entry, not the page model. The command is
                // therefore found on the nearest ancestor whose binding context is a
                // BlockUserPageViewModel.
                border.SetBinding(TouchEffect.CommandProperty, new Binding("BlockCommand", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(BlockUserPageViewModel))));
                // "." binds the current item, so the command learns which entry was tapped.
                border.SetBinding(TouchEffect.CommandParameterProperty, new Binding("."));

                var itemGrid = new Grid
                {
                    Padding = (Thickness)FindResource("IosMarginBug"),
                    Children = { border }
                };
                // Uses Color4Light or Color4Dark as the background, depending on the app theme.
                itemGrid.SetAppTheme<object>(VisualElement.BackgroundColorProperty, FindResource("Color4Light"), FindResource("Color4Dark"));
                return itemGrid;
            }
        }
    }
}
