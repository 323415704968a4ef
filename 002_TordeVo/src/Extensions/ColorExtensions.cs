using Microsoft.Maui.Graphics;
using System;

namespace TordeVo.Extensions;

public static class ColorExtensions
{
    public static string GetRGBFill(this Color color)
    {
        // Channels are truncated, not rounded, so 0.999 becomes 254.
        var red = (int)(color.Red * 255);
        var green = (int)(color.Green * 255);
        var blue = (int)(color.Blue * 255);

        return $"fill: rgb({red},{green},{blue});";
    }

    public static string ToHtmlColor(this Color color)
    {
        var shrink = color.ToHex().Replace("#", "");
        // Keeps the last six hex digits, so an alpha byte from ToHex is dropped. Example:
        // "80FF0000" becomes "#FF0000".
        shrink = "#" + (shrink.Length > 6 ? shrink.Substring(shrink.Length - 6) : shrink);

        return shrink;
    }

    /// <summary>
    /// The colour a hex string names ("#RRGGBB", "#AARRGGBB"), or the fallback when it names none.
    /// </summary>
    public static Color FromHexToColor(this string hex, Color fallback)
        => Color.TryParse(hex, out var color) ? color : fallback;
}
