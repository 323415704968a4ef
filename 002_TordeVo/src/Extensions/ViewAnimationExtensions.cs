namespace TordeVo.Extensions;

/// <summary>
/// The small view animations the controls use: fade in or out, and a colour blend handed to a setter.
/// </summary>
public static class ViewAnimationExtensions
{
    public static Task FadeShow(this VisualElement view, uint length)
    {
        view.IsVisible = true;
        return view.FadeToAsync(1, length);
    }

    public static async Task FadeHide(this VisualElement view, uint length)
    {
        await view.FadeToAsync(0, length);
        view.IsVisible = false;
    }

    public static Task<bool> ColorTo(this VisualElement view, Color from, Color to, Action<Color> callback, uint length)
    {
        var done = new TaskCompletionSource<bool>();
        new Animation(t => callback(new Color(
                from.Red + (float)t * (to.Red - from.Red),
                from.Green + (float)t * (to.Green - from.Green),
                from.Blue + (float)t * (to.Blue - from.Blue),
                from.Alpha + (float)t * (to.Alpha - from.Alpha))))
            .Commit(view, nameof(ColorTo), length: length, finished: (_, cancelled) => done.SetResult(!cancelled));
        return done.Task;
    }
}
