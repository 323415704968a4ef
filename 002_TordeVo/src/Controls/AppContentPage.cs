/*
 * Registers bindable header settings on this ContentPage subclass, so derived XAML pages can set
 * or bind a header's color, content and corner radius.
 */
using TordeVo;
using TordeVo.Controls;

namespace TordeVo.Controls;

public partial class AppContentPage : ContentPage
{
    /// <summary>
    /// Defaults to white until a page sets it.
    /// </summary>
    public static readonly BindableProperty HeaderBackgroundColorProperty =
        BindableProperty.Create(
            nameof(HeaderBackgroundColor),
            typeof(Color),
            typeof(AppContentPage),
            Colors.White
            );

    /// <summary>
    /// No default is given, so this stays null until set.
    /// </summary>
    public static readonly BindableProperty HeaderContentProperty =
        BindableProperty.Create(
            nameof(HeaderContent),
            typeof(View),
            typeof(AppContentPage)
            );

    /// <summary>
    /// new(0) gives all corners a zero radius, so they are square by default.
    /// </summary>
    public static readonly BindableProperty HeaderCornerRadiusProperty =
        BindableProperty.Create(
            nameof(HeaderCornerRadius),
            typeof(CornerRadius),
            typeof(AppContentPage),
            defaultValue: new(0)
            );
}
