// Stand-in for CommunityToolkit.Maui's colour animation extension: with no screen to animate on, the element
// takes the final colour at once.
namespace CommunityToolkit.Maui.Extensions;

public static class ColorAnimationExtensions
{
    public static Task<bool> BackgroundColorTo(this VisualElement element, Color color, uint rate = 16, uint length = 250, Easing? easing = null)
    {
        element.BackgroundColor = color;
        return Task.FromResult(true);
    }
}
