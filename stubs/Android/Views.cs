// Stand-in for Mono.Android's Android.Views, Android.Widget and Android.Graphics colour and drawable types, which
// this machine cannot have: only the members the app calls. Nothing is drawn; the views keep what is set on them.
using System;
using System.Globalization;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Android.Graphics
{
    public readonly struct Color(int argb)
    {
        readonly int _argb = argb;

        public static Color Transparent => new(0);

        // "#RRGGBB" or "#AARRGGBB", as Android's parser takes them.
        public static Color ParseColor(string colorString)
        {
            // Colour names such as red or blue, which Android's parser also accepts, throw here.
            if (colorString is not ['#', .. var hex] || hex.Length is not (6 or 8)
                || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var value))
                throw new ArgumentException($"Unknown color: {colorString}");
            return new((int)(hex.Length == 6 ? 0xFF000000 | value : value));
        }

        public int ToArgb() => _argb;
        public static explicit operator int(Color color) => color._argb;
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object { }

    public class ColorDrawable(Color color) : Drawable
    {
        public Color Color { get; } = color;
    }

    public class GradientDrawable : Drawable
    {
        public int StrokeWidth { get; private set; }
        public Color StrokeColor { get; private set; }
        public float CornerRadius { get; private set; }
        public int FillColor { get; private set; }

        public void SetStroke(int width, Color color) => (StrokeWidth, StrokeColor) = (width, color);
        public void SetCornerRadius(float radius) => CornerRadius = radius;
        public void SetColor(int argb) => FillColor = argb;
    }
}

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        public Drawable? Background { get; set; }
        public bool ClipToOutline { get; set; }
        public ColorStateList? BackgroundTintList { get; set; }
        public (int Left, int Top, int Right, int Bottom) Padding { get; private set; }
        public AndroidX.Core.View.IOnApplyWindowInsetsListener? InsetsListener { get; internal set; }

        /// <summary>
        /// A new ColorDrawable always replaces the background, where Android changes the colour of
        /// an existing ColorDrawable background in place.
        /// </summary>
        public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);
        public void SetPadding(int left, int top, int right, int bottom) => Padding = (left, top, right, bottom);
    }

    public class Window : Java.Lang.Object
    {
        public Color StatusBarColor { get; private set; }
        public void SetStatusBarColor(Color color) => StatusBarColor = color;
    }

    public enum Keycode { Back = 4 }

    public class KeyEvent : Java.Lang.Object { }
}

namespace Android.Widget
{
    public class TextView : Android.Views.View
    {
        public string? Text { get; set; }
        public Color? TextColor { get; private set; }
        public bool CursorVisible { get; private set; } = true;

        public void SetTextColor(Color color) => TextColor = color;
        public void SetCursorVisible(bool visible) => CursorVisible = visible;
    }

    public class EditText : TextView { }

    public class Button : TextView
    {
        readonly Action? _onClick;
        internal Button(string text, Action onClick) => (Text, _onClick) = (text, onClick);

        public bool PerformClick()
        {
            _onClick?.Invoke();
            return _onClick != null;
        }
    }
}
