// Stand-in for the Maui.Skeleton package, which this machine cannot get: only the members the app
// calls. While IsBusy, the view takes the skeleton background colour and its children are hidden;
// afterwards its own colour and children come back. The animation is kept but not played (no screen).
using System.Runtime.CompilerServices;

namespace Maui.Skeleton;

public enum AnimationTypes { Beat }

public class DefaultAnimation : IMarkupExtension<DefaultAnimation>
{
    public AnimationTypes Source { get; set; }

    public DefaultAnimation ProvideValue(IServiceProvider serviceProvider) => this;

    object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => this;
}

public static class Skeleton
{
    static readonly ConditionalWeakTable<VisualElement, StrongBox<Color?>> OwnBackground = new();

    public static readonly BindableProperty IsBusyProperty =
        BindableProperty.CreateAttached("IsBusy", typeof(bool), typeof(Skeleton), false, propertyChanged: (b, _, _) => Apply(b));

    public static readonly BindableProperty BackgroundColorProperty =
        BindableProperty.CreateAttached("BackgroundColor", typeof(Color), typeof(Skeleton), null, propertyChanged: (b, _, _) => Apply(b));

    public static readonly BindableProperty AnimationProperty =
        BindableProperty.CreateAttached("Animation", typeof(DefaultAnimation), typeof(Skeleton), null);

    public static bool GetIsBusy(BindableObject b) => (bool)b.GetValue(IsBusyProperty);
    public static void SetIsBusy(BindableObject b, bool value) => b.SetValue(IsBusyProperty, value);
    public static Color? GetBackgroundColor(BindableObject b) => (Color?)b.GetValue(BackgroundColorProperty);
    public static void SetBackgroundColor(BindableObject b, Color? value) => b.SetValue(BackgroundColorProperty, value);
    public static DefaultAnimation? GetAnimation(BindableObject b) => (DefaultAnimation?)b.GetValue(AnimationProperty);
    public static void SetAnimation(BindableObject b, DefaultAnimation? value) => b.SetValue(AnimationProperty, value);

    static void Apply(BindableObject bindable)
    {
        if (bindable is not VisualElement view)
            return;
        var busy = GetIsBusy(view);
        if (busy)
        {
            var own = OwnBackground.GetValue(view, v => new StrongBox<Color?>(v.BackgroundColor));
            view.BackgroundColor = GetBackgroundColor(view) ?? own.Value;
        }
        else if (OwnBackground.TryGetValue(view, out var own))
        {
            view.BackgroundColor = own.Value;
            OwnBackground.Remove(view);
        }
        foreach (var child in ((IVisualTreeElement)view).GetVisualChildren().OfType<VisualElement>())
            child.Opacity = busy ? 0 : 1;
    }
}
