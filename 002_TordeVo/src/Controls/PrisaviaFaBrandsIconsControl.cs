/*
 * Shows one glyph from the font registered as FaBrandsFont by turning an enum value into a
 * one-character Label text. Icon, IconColor and IconSize are bindable. Icon sets Text through a
 * static property-changed callback, while a PropertyChanged handler attached in the constructor
 * copies colour and size to TextColor and FontSize.
 */
namespace TordeVo.Controls;

public class PrisaviaFaBrandsIconsControl : Label
{
    #region Propriedades

    public TordeVo.Models.Enums.PrisaviaFaBrandsIconsEnum Icon
    {
        get => (TordeVo.Models.Enums.PrisaviaFaBrandsIconsEnum)GetValue(IconProperty);
        set => SetValue(IconProperty, value);
    }
    public Microsoft.Maui.Graphics.Color IconColor
    {
        get => (Microsoft.Maui.Graphics.Color)GetValue(IconColorProperty);
        set => SetValue(IconColorProperty, value);
    }
    public double IconSize
    {
        get => (double)GetValue(IconSizeProperty);
        set => SetValue(IconSizeProperty, value);
    }

    #endregion

    #region Bindables

    /// <summary>
    /// The callback runs only when the stored value changes, so a control left on the default
    /// member never gets any text.
    /// </summary>
    private static readonly Microsoft.Maui.Controls.BindableProperty IconProperty =
        Microsoft.Maui.Controls.BindableProperty.Create(
            nameof(Icon),
            typeof(TordeVo.Models.Enums.PrisaviaFaBrandsIconsEnum),
            typeof(PrisaviaFaBrandsIconsControl),
            default(Models.Enums.PrisaviaFaBrandsIconsEnum),
            propertyChanged: OnIconChanged);
    private static readonly Microsoft.Maui.Controls.BindableProperty IconColorProperty =
        Microsoft.Maui.Controls.BindableProperty.Create(
            nameof(IconColor),
            typeof(Microsoft.Maui.Graphics.Color),
            typeof(PrisaviaFaBrandsIconsControl),
            Microsoft.Maui.Graphics.Colors.Black);
    private static readonly Microsoft.Maui.Controls.BindableProperty IconSizeProperty =
        Microsoft.Maui.Controls.BindableProperty.Create(
            nameof(IconSize),
            typeof(double),
            typeof(PrisaviaFaBrandsIconsControl),
            23d);

    #endregion

    #region Construtor

    public PrisaviaFaBrandsIconsControl()
    {
        FontFamily = "FaBrandsFont";
        HorizontalOptions = Microsoft.Maui.Controls.LayoutOptions.Center;
        VerticalOptions = Microsoft.Maui.Controls.LayoutOptions.Center;

        // This handler only sees changes made after construction. The black and 23 defaults are
        // not copied to TextColor or FontSize until IconColor or IconSize is set.
        PropertyChanged += (s, e) =>
        {
            switch (e.PropertyName)
            {
                case nameof(IconColor):
                    TextColor = IconColor;
                    break;
                case nameof(IconSize):
                    FontSize = IconSize;
                    break;
            }
        };
    }

    #endregion

    #region Eventos

    private static void OnIconChanged(
        Microsoft.Maui.Controls.BindableObject bindable,
        object oldValue,
        object newValue)
    {
        // The callback is static and shared by every instance, so the control has to be taken from
        // the bindable argument.
        var control = (PrisaviaFaBrandsIconsControl)bindable;
        var icon = (TordeVo.Models.Enums.PrisaviaFaBrandsIconsEnum)newValue;
        // The enum's numeric value is used as the glyph's code point, so a member equal to 65
        // would give the text 'A'. The conversion keeps only 16 bits, so only values up to 0xFFFF
        // map unchanged.
        char unicodeChar = (char)icon;
        control.Text = unicodeChar.ToString();
    }

    #endregion
}
