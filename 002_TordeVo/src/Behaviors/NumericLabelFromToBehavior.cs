/*
 * Pushes each new value of the bindable Text property onto the attached label, through Show.
 */
using CommunityToolkit.Maui.Behaviors;

namespace TordeVo.Behaviors;

/// <summary>
/// Shows the bound number on its label as it changes.
/// </summary>
public class NumericLabelFromToBehavior : BaseBehavior<Label>
{
    public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(NumericLabelFromToBehavior),
        propertyChanged: (b, o, n) => ((NumericLabelFromToBehavior)b).Show(n as string));

    public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }

    protected override void OnAttachedTo(Label label)
    {
        base.OnAttachedTo(label);
        // A value bound before attaching finds no View in Show and is dropped, so it is copied
        // here.
        label.Text = Text;
    }

    void Show(string text)
    {
        if (View != null)
            View.Text = text;
    }
}
