namespace TordeVo.Behaviors;

/// <summary>
/// Shows the bound number on its label as it changes.
/// </summary>
public class NumericLabelFromToBehavior : Behavior<Label>
{
    public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(NumericLabelFromToBehavior),
        propertyChanged: (b, o, n) => ((NumericLabelFromToBehavior)b).Show(n as string));

    Label _label;

    public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }

    protected override void OnAttachedTo(Label label)
    {
        base.OnAttachedTo(label);
        _label = label;
        // A behavior has no binding context of its own: it binds against its label's.
        BindingContext = label.BindingContext;
        label.BindingContextChanged += OnLabelBindingContextChanged;
        label.Text = Text;
    }

    protected override void OnDetachingFrom(Label label)
    {
        label.BindingContextChanged -= OnLabelBindingContextChanged;
        _label = null;
        base.OnDetachingFrom(label);
    }

    void OnLabelBindingContextChanged(object sender, EventArgs e) => BindingContext = _label.BindingContext;

    void Show(string text)
    {
        if (_label != null)
            _label.Text = text;
    }
}
