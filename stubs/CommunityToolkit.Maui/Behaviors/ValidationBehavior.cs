// Stand-in for CommunityToolkit.Maui's ValidationBehavior: keeps the value to check, runs the
// subclass's ValidateAsync on it and exposes the outcome as IsValid.
namespace CommunityToolkit.Maui.Behaviors;

public abstract class ValidationBehavior : Behavior<VisualElement>
{
    public static readonly BindableProperty ValueProperty =
        BindableProperty.Create(nameof(Value), typeof(object), typeof(ValidationBehavior), propertyChanged: (b, _, _) => _ = ((ValidationBehavior)b).ForceValidateAsync());

    public static readonly BindableProperty IsValidProperty =
        BindableProperty.Create(nameof(IsValid), typeof(bool), typeof(ValidationBehavior), true, BindingMode.OneWayToSource);

    public object? Value
    {
        get => GetValue(ValueProperty);
        set => SetValue(ValueProperty, value);
    }

    public bool IsValid
    {
        get => (bool)GetValue(IsValidProperty);
        set => SetValue(IsValidProperty, value);
    }

    public async Task ForceValidateAsync(CancellationToken token = default)
        => IsValid = await ValidateAsync(Value!, token);

    protected abstract ValueTask<bool> ValidateAsync(object value, CancellationToken token);
}
