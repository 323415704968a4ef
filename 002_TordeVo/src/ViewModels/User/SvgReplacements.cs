namespace TordeVo.ViewModels.User;

/// <summary>
/// Colour swaps for the account steps' check icon (SvgCachedImage.ReplaceStringMap): green once a
/// step is complete, grey while it is not.
/// </summary>
public static class SvgReplacements
{
    public static Dictionary<string, string> Checked { get; } = new() { ["#000000"] = "#66CC33" };
    public static Dictionary<string, string> Unchecked { get; } = new() { ["#000000"] = "#777777" };
}
