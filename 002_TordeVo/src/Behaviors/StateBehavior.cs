namespace TordeVo.Behaviors;

/// <summary>
/// Puts its view in the visual state named after the bound value (e.g. a wallet entry's type).
/// </summary>
public class StateBehavior : Behavior<VisualElement>
{
    public static readonly BindableProperty StateProperty = BindableProperty.Create(nameof(State), typeof(object), typeof(StateBehavior),
        propertyChanged: (b, o, n) => ((StateBehavior)b).GoToState());

    VisualElement _view;

    public object State { get => GetValue(StateProperty); set => SetValue(StateProperty, value); }

    protected override void OnAttachedTo(VisualElement view)
    {
        base.OnAttachedTo(view);
        _view = view;
        // A behavior has no binding context of its own: it binds against its view's.
        BindingContext = view.BindingContext;
        view.BindingContextChanged += OnViewBindingContextChanged;
        GoToState();
    }

    protected override void OnDetachingFrom(VisualElement view)
    {
        view.BindingContextChanged -= OnViewBindingContextChanged;
        _view = null;
        base.OnDetachingFrom(view);
    }

    void OnViewBindingContextChanged(object sender, EventArgs e) => BindingContext = _view.BindingContext;

    void GoToState()
    {
        if (_view != null && State != null)
            VisualStateManager.GoToState(_view, State.ToString());
    }
}
