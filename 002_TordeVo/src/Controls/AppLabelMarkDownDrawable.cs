/*
 * Holds a text string for a MAUI graphics drawable; each draw pass keeps the canvas and sets white
 * 18-point font state.
 */
using Microsoft.Maui.Graphics;

namespace TordeVo.Controls;

internal class AppLabelMarkDownDrawable : IDrawable
{
    string _text;
    ICanvas _canvas;

    public AppLabelMarkDownDrawable(string text)
    {
        _text = text;
    }

    public void Draw(ICanvas canvas, RectF dirtyRect)
    {
        _canvas = canvas;

        canvas.FontSize = 18f;
        canvas.FontColor = Colors.White;
    }

    /// <summary>
    /// Replaces the stored text without requesting a redraw.
    /// </summary>
    public void Refresh(string text)
    {
        _text = text;
    }
}
