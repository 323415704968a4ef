/*
 * Attached properties for border color, width and radius let a view ask for a drawn border, and
 * changing any of them puts a fresh EntryBorderEffect on that view. On Android, the platform
 * effect builds a GradientDrawable from the three values, each scaled by the display density. It
 * installs that drawable as the background of the native container, or of the control when there
 * is no container. For an EditText it first clears the native background and adds padding so the
 * text sits inside the border. The fill comes from the view's BackgroundColor, or from a BoxView's
 * Color, unless that color is black.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui.Controls.Compatibility.Platform.Android;

namespace TordeVo.Effects
{
    /// <summary>
    /// Routing effect whose id string is how the effects framework finds the matching platform
    /// implementation.
    /// </summary>
    public class EntryBorderEffect : RoutingEffect
    {
        public EntryBorderEffect() : base("TordeVo.EntryBorderEffect") { }
    }

    public static class EntryBorder
    {
        /// <summary>
        /// Defaults to black, and any change re-adds the effect so the border is rebuilt.
        /// </summary>
        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.CreateAttached("BorderColor", typeof(Microsoft.Maui.Graphics.Color), typeof(EntryBorder), Colors.Black, BindingMode.OneWay, null, OnBorderColorPropertyPropertyChanged);

        public static Microsoft.Maui.Graphics.Color GetBorderColor(BindableObject element)
        {
            return (Microsoft.Maui.Graphics.Color)element.GetValue(BorderColorProperty);
        }

        public static void SetBorderColor(BindableObject element, Microsoft.Maui.Graphics.Color value)
        {
            element.SetValue(BorderColorProperty, value);
        }

        private static void OnBorderColorPropertyPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            AttachEffect(bindable as View);
        }

        /// <summary>
        /// Width in device-independent units, default 1, multiplied by the truncated density before
        /// drawing.
        /// </summary>
        public static readonly BindableProperty BorderWidthProperty =
            BindableProperty.CreateAttached("BorderWidth", typeof(int), typeof(EntryBorder), (int)1, BindingMode.OneWay, null, OnBorderWidthPropertyPropertyChanged);

        public static int GetBorderWidth(BindableObject element)
        {
            return (int)element.GetValue(BorderWidthProperty);
        }

        public static void SetBorderWidth(BindableObject element, int value)
        {
            element.SetValue(BorderWidthProperty, value);
        }

        private static void OnBorderWidthPropertyPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            AttachEffect(bindable as View);
        }

        /// <summary>
        /// Corner radius, default 1, scaled the same way as the width.
        /// </summary>
        public static readonly BindableProperty BorderRadiusProperty =
            BindableProperty.CreateAttached("BorderRadius", typeof(int), typeof(EntryBorder), (int)1, BindingMode.OneWay, null, OnBorderRadiusPropertyPropertyChanged);

        public static int GetBorderRadius(BindableObject element)
        {
            return (int)element.GetValue(BorderRadiusProperty);
        }

        public static void SetBorderRadius(BindableObject element, int value)
        {
            element.SetValue(BorderRadiusProperty, value);
        }

        private static void OnBorderRadiusPropertyPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            AttachEffect(bindable as View);
        }

        private static void AttachEffect(View element)
        {
            // Only the first EntryBorderEffect found is removed before a new one is added, so the
            // platform effect attaches again and rereads all three properties.
            var toRemove = element.Effects.FirstOrDefault(x => x is EntryBorderEffect);

            if (toRemove is EntryBorderEffect)
            {
                _ = element.Effects.Remove(toRemove);
            }

            element.Effects.Add(new EntryBorderEffect());
        }
    }

    public class EntryBorderEffectPlatform : Microsoft.Maui.Controls.Platform.PlatformEffect
    {
        private Android.Views.View _view;

        private Android.Graphics.Drawables.GradientDrawable _border;

        private Android.Graphics.Drawables.Drawable _orgDrawable;
        private Android.Graphics.Drawables.Drawable _orgTextBackground;
        /// <summary>
        /// Density is truncated to an int once per instance, so 2.75 becomes 2 and one unit of
        /// width draws 2 pixels.
        /// </summary>
        private readonly int _screenDensity;

        public EntryBorderEffectPlatform()
        {
            _screenDensity = (int)DeviceDisplay.MainDisplayInfo.Density;
        }

        protected override void OnAttached()
        {
            try
            {
                // Returns without changing anything if the element has no EntryBorderEffect in its
                // list.
                var effect = (EntryBorderEffect)Element.Effects.FirstOrDefault(e => e is EntryBorderEffect);
                if (effect == null)
                {
                    return;
                }

                // When a container wraps the native control, the border goes around the container;
                // otherwise the control itself gets the border.
                _view = (Android.Views.View)(Container ?? Control);

                _border = new Android.Graphics.Drawables.GradientDrawable();
                _orgDrawable = _view.Background;

                var control = Control;
                // The EditText's own background is removed and 8 units of padding are added on
                // each side, which is 16 px at density 2.
                if (Control is Android.Widget.EditText)
                {
                    var control2 = (Android.Widget.EditText)Control;
                    _orgTextBackground = control2.Background;
                    control2.Background = null;
                    int px = _screenDensity * 8;
                    control2.SetPadding(px, px, px, px);
                }

                UpdateBorder();
            }
            catch (Exception ex)
            {
            }
        }

        protected override void OnDetached()
        {
        }

        protected override void OnElementPropertyChanged(System.ComponentModel.PropertyChangedEventArgs args)
        {
            base.OnElementPropertyChanged(args);
            // Radius is not checked here, but a radius change still leads to a rebuild through
            // AttachEffect.
            if (
                args.PropertyName == EntryBorder.BorderColorProperty.PropertyName 
                || args.PropertyName == EntryBorder.BorderWidthProperty.PropertyName 
            )
            {
                UpdateBorder();
            }
        }

        void UpdateBorder()
        {
            var borderColor = EntryBorder.GetBorderColor(Element).ToAndroid();
            var borderWidth = EntryBorder.GetBorderWidth(Element);
            var borderRadius = EntryBorder.GetBorderRadius(Element);

            // For example, width 2 at density 3 gives a 6 px stroke, and radius is scaled the same
            // way.
            borderWidth = (int)Math.Ceiling((double)(borderWidth * _screenDensity));
            borderRadius = (int)Math.Ceiling((double)(borderRadius * _screenDensity));

            _border.SetStroke(borderWidth, borderColor);
            _border.SetCornerRadius(borderRadius);

            // color background si es para background
            var color = ((View)Element).BackgroundColor;
            // A null or black background leaves the drawable with no fill color set, so black
            // can't serve as a fill.
            if (color is not null && color != Colors.Black)
            {
                _border.SetColor((int)color.ToAndroid());
            }

            // color background si es para boxview
            if (Element is BoxView)
            {
                var color2 = ((BoxView)Element).Color;
                if (color2 is not null && color2 != Colors.Black)
                {
                    _border.SetColor((int)color2.ToAndroid());
                }
            }

            var element = Element as Entry;

            // Clipping to the outline keeps the content inside the rounded corners of the new
            // background.
            _view.ClipToOutline = true;
            _view.Background = _border;
        }
    }
}
