/*
 * Shows a user's picture from a URL, or a fallback icon glyph. Either one is sized to a square of
 * Size.
 */
namespace TordeVo.Controls;

/// <summary>
/// A user's picture in a square of Size, or the user icon when he has none.
/// </summary>
public class UserImageOrDefault : ContentView
{
    public static readonly BindableProperty ImageUrlProperty = BindableProperty.Create(nameof(ImageUrl), typeof(string), typeof(UserImageOrDefault),
        propertyChanged: (b, _, _) => ((UserImageOrDefault)b).Update());

    public static readonly BindableProperty SizeProperty = BindableProperty.Create(nameof(Size), typeof(double), typeof(UserImageOrDefault), 48d,
        propertyChanged: (b, _, _) => ((UserImageOrDefault)b).Update());

    public string ImageUrl { get => (string)GetValue(ImageUrlProperty); set => SetValue(ImageUrlProperty, value); }
    public double Size { get => (double)GetValue(SizeProperty); set => SetValue(SizeProperty, value); }

    public UserImageOrDefault() => Update();

    /// <summary>
    /// Runs from the constructor and on every change of ImageUrl or Size, and rebuilds the content
    /// each time. The glyph is 70% of Size, so the default of 48 gives a font size of 33.6.
    /// </summary>
    void Update()
    {
        WidthRequest = HeightRequest = Size;
        Content = string.IsNullOrWhiteSpace(ImageUrl)
            ? new Label { FontFamily = "FaSolidFont", Text = "\uf007", FontSize = Size * 0.7, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center }
            : new Image { Source = ImageUrl, Aspect = Aspect.AspectFill };
    }
}
