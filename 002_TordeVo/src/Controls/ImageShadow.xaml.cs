/*
 * Grid-based control whose attached ImageSource property, whenever it changes, copies the new
 * value onto the Source of the control's Image child.
 */
using FFImageLoading.Maui;

namespace TordeVo.Controls;

public partial class ImageShadow : Grid
{
    /// <summary>
    /// Registered as attached with a null default; its change callback casts the target to
    /// ImageShadow, so the value is forwarded only from this control.
    /// </summary>
    public static BindableProperty ImageSourceProperty =
        BindableProperty.CreateAttached("ImageSource",
                                        typeof(ImageSource),
                                        typeof(ImageShadow),
                                        null,
                                        propertyChanged: OnImageSourcePropertyPropertyChanged);
    public static ImageSource GetImageSource(BindableObject element)
    {
        return (ImageSource)element.GetValue(ImageSourceProperty);
    }
    public static void SetImageSource(BindableObject element, ImageSource value)
    {
        element.SetValue(ImageSourceProperty, value);
    }
    /// <summary>
    /// The old value is ignored, and a null newValue clears the Image.
    /// </summary>
    private static void OnImageSourcePropertyPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        (bindable as ImageShadow).Image.Source = newValue as ImageSource;
    }
    public ImageShadow()
    {
        // Creates the XAML-declared children, so the Image that the change callback writes to
        // exists before ImageSource is set.
        this.InitializeComponent();
    }
}
