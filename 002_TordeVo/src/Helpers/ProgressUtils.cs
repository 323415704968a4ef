namespace TordeVo.Helpers;

/// <summary>
/// Scales the sizes of a drawing laid out for a 1080-pixel square to the canvas it is drawn on.
/// </summary>
public class ProgressUtils
{
    private const float LayoutSide = 1080f;
    private float _heightFactor = 1f;
    private float _widthFactor = 1f;

    /// <summary>
    /// Takes the scale from the canvas's size in pixels; the device's size does not change it.
    /// </summary>
    public void setDevice(float canvasHeight, float canvasWidth, float deviceHeight, float deviceWidth)
    {
        _heightFactor = canvasHeight / LayoutSide;
        _widthFactor = canvasWidth / LayoutSide;
    }

    public float getFactoredHeight(float value) => value * _heightFactor;

    public float getFactoredWidth(float value) => value * _widthFactor;
}
