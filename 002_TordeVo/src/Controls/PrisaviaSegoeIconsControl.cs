/*
 * Label that shows a single icon glyph. Setting Icon writes the enum's integer value as one
 * character into Text, and the font family set in the constructor turns that character into the
 * icon. IconColor and IconSize are kept separate from the label's own properties. A
 * PropertyChanged handler copies them into TextColor and FontSize whenever they change.
 */
using TordeVo.Models.Enums;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace TordeVo.Controls
{
    public class PrisaviaSegoeIconsControl : Label
    {
        /// <summary>
        /// Changing Icon immediately rebuilds Text through OnIconChanged. The colour and size
        /// properties have no callback here and are handled by the constructor's event handler.
        /// </summary>
        private static readonly BindableProperty IconProperty =
            BindableProperty.Create(
                "Icon",
                typeof(PrisaviaSegoeIconsEnum),
                typeof(PrisaviaSegoeIconsControl),
                defaultValue: default(PrisaviaSegoeIconsEnum),
                propertyChanged: OnIconChanged);

        private static readonly BindableProperty IconColorProperty =
            BindableProperty.Create(
                "IconColor",
                typeof(Color),
                typeof(PrisaviaSegoeIconsControl),
                defaultValue: Colors.Black,
                propertyChanged: null);
 
        private static readonly BindableProperty IconSizeProperty =
            BindableProperty.Create(
                "IconSize",
                typeof(double),
                typeof(PrisaviaSegoeIconsControl),
                defaultValue: 23.0,
                propertyChanged: null);

        public PrisaviaSegoeIconsEnum Icon
        {
            get => (PrisaviaSegoeIconsEnum)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        public Color IconColor
        {
            get => (Color)GetValue(IconColorProperty);
            set => SetValue(IconColorProperty, value);
        }

        public double IconSize
        {
            get => (double)GetValue(IconSizeProperty);
            set => SetValue(IconSizeProperty, value);
        }

        public PrisaviaSegoeIconsControl()
        {
            // Every glyph depends on this font family. Without it, Text would show as a plain
            // character.
            this.FontFamily = "SegoeMDLFont";
            this.HorizontalOptions = LayoutOptions.Center;
            this.VerticalOptions = LayoutOptions.Center;

            // TextColor and FontSize are updated only when IconColor or IconSize is assigned.
            // Until then, the label keeps its own text colour and font size.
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
        /// <summary>
        /// The enum value is cast to int and then to char, so it must fit in one UTF-16 code unit
        /// to show as a single glyph.
        /// </summary>
        private static void OnIconChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (PrisaviaSegoeIconsControl)bindable;
            control.Text = ((char)(int)(PrisaviaSegoeIconsEnum)newValue).ToString();
        }
    }
}
