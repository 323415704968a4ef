// Stand-in for CommunityToolkit.Maui's ValidationBehavior: follows the input's text (or a set
// Value), runs the subclass's ValidateAsync on it, exposes the outcome as IsValid and puts
// InvalidStyle on the input while it is invalid. Every change is validated (ValidateOnValueChanged).
namespace CommunityToolkit.Maui.Behaviors;

[Flags]
public enum ValidationFlags
{
    None = 0, ValidateOnAttaching = 1, ValidateOnFocusing = 2, ValidateOnUnfocusing = 4, ValidateOnValueChanged = 8,
    ForceMakeValidWhenFocused = 16
}

public abstract class ValidationBehavior : Behavior<VisualElement>
{
    public static readonly BindableProperty ValueProperty =
        BindableProperty.Create(nameof(Value), typeof(object), typeof(ValidationBehavior), propertyChanged: (b, _, _) => _ = ((ValidationBehavior)b).ForceValidateAsync());

    public static readonly BindableProperty IsValidProperty =
        BindableProperty.Create(nameof(IsValid), typeof(bool), typeof(ValidationBehavior), true, BindingMode.OneWayToSource);

    public static readonly BindableProperty InvalidStyleProperty =
        BindableProperty.Create(nameof(InvalidStyle), typeof(Style), typeof(ValidationBehavior));

    public static readonly BindableProperty FlagsProperty =
        BindableProperty.Create(nameof(Flags), typeof(ValidationFlags), typeof(ValidationBehavior), ValidationFlags.ValidateOnUnfocusing | ValidationFlags.ForceMakeValidWhenFocused);

    VisualElement? _view;
    Style? _validStyle;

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

    public Style? InvalidStyle { get => (Style?)GetValue(InvalidStyleProperty); set => SetValue(InvalidStyleProperty, value); }
    /// <summary>
    /// Flags is read nowhere in this stub, so Value is validated on attaching and on every change
    /// whatever the flags say. The toolkit validates according to the flags, so with these defaults
    /// it checks on losing focus and makes the input valid on gaining it.
    /// </summary>
    public ValidationFlags Flags { get => (ValidationFlags)GetValue(FlagsProperty); set => SetValue(FlagsProperty, value); }

    protected override void OnAttachedTo(VisualElement bindable)
    {
        base.OnAttachedTo(bindable);
        _view = bindable;
        _validStyle = bindable.Style;
        if (bindable is InputView input)
        {
            input.TextChanged += OnTextChanged;
            Value = input.Text;
        }
    }

    protected override void OnDetachingFrom(VisualElement bindable)
    {
        if (bindable is InputView input)
            input.TextChanged -= OnTextChanged;
        _view = null;
        base.OnDetachingFrom(bindable);
    }

    void OnTextChanged(object? sender, TextChangedEventArgs e) => Value = e.NewTextValue;

    protected override void OnPropertyChanged(string? propertyName = null)
    {
        base.OnPropertyChanged(propertyName);
        if (propertyName == nameof(IsValid) && _view is not null && InvalidStyle is not null)
            _view.Style = IsValid ? _validStyle : InvalidStyle;
    }

    public async Task ForceValidateAsync(CancellationToken token = default)
        => IsValid = await ValidateAsync(Value!, token);

    protected abstract ValueTask<bool> ValidateAsync(object value, CancellationToken token);
}
