namespace TordeVo.Resources.Fonts;

/// <summary>
/// Glyphs of the icon font (IconFabric style) that the calendar's header shows.
/// </summary>
public static class FadeIcons
{
    public const string ArrowLeft = "\ue76b";
    public const string ArrowRight = "\ue76c";
}
