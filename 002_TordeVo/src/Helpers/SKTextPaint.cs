using SkiaSharp;

namespace TordeVo.Helpers;

/// <summary>
/// A paint with the text settings that SkiaSharp 2 kept on SKPaint (alignment, size, typeface) and
/// that SkiaSharp 4 keeps on SKFont; GoalsProgressView draws its texts with them.
/// </summary>
public class SKTextPaint : SKPaint
{
    public SKTextAlign TextAlign { get; set; }
    public float TextSize { get; set; } = 12f;
    public SKTypeface Typeface { get; set; }

    public SKFont ToFont() => new(Typeface ?? SKTypeface.Default, TextSize);

    public float MeasureText(string text)
    {
        using var font = ToFont();
        return font.MeasureText(text, this);
    }

    public float MeasureText(string text, ref SKRect bounds)
    {
        using var font = ToFont();
        return font.MeasureText(text, out bounds, this);
    }

    public float GetFontMetrics(out SKFontMetrics metrics)
    {
        using var font = ToFont();
        return font.GetFontMetrics(out metrics);
    }
}

public static class SKTextPaintExtensions
{
    public static void DrawText(this SKCanvas canvas, string text, float x, float y, SKTextPaint paint)
    {
        using var font = paint.ToFont();
        canvas.DrawText(text, x, y, paint.TextAlign, font, paint);
    }
}
