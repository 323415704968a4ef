using CommunityToolkit.Maui.Behaviors;

namespace TordeVo.Behaviors;

/// <summary>
/// Puts its view in the visual state named after the bound value (e.g. a wallet entry's type).
/// </summary>
public class StateBehavior : BaseBehavior<VisualElement>
{
    public static readonly BindableProperty StateProperty = BindableProperty.Create(nameof(State), typeof(object), typeof(StateBehavior),
        propertyChanged: (b, o, n) => ((StateBehavior)b).GoToState());

    public object State { get => GetValue(StateProperty); set => SetValue(StateProperty, value); }

    protected override void OnAttachedTo(VisualElement view)
    {
        base.OnAttachedTo(view);
        GoToState();
    }

    void GoToState()
    {
        if (View != null && State != null)
            VisualStateManager.GoToState(View, State.ToString());
    }
}
