// Stand-in for CommunityToolkit.Maui's text validation behaviors (only the members the app uses): they follow the
// input's text, validate it through ValidationBehavior and put InvalidStyle on the input while it is invalid.
using System.Text.RegularExpressions;

namespace CommunityToolkit.Maui.Behaviors;

[Flags]
public enum TextDecorationFlags { None = 0, TrimStart = 1, TrimEnd = 2, Trim = TrimStart | TrimEnd }

public class TextValidationBehavior : ValidationBehavior
{
    public static readonly BindableProperty MinimumLengthProperty =
        BindableProperty.Create(nameof(MinimumLength), typeof(int), typeof(TextValidationBehavior), 0);

    public static readonly BindableProperty RegexPatternProperty =
        BindableProperty.Create(nameof(RegexPattern), typeof(string), typeof(TextValidationBehavior));

    public static readonly BindableProperty DecorationFlagsProperty =
        BindableProperty.Create(nameof(DecorationFlags), typeof(TextDecorationFlags), typeof(TextValidationBehavior), TextDecorationFlags.None);

    public static readonly BindableProperty InvalidStyleProperty =
        BindableProperty.Create(nameof(InvalidStyle), typeof(Style), typeof(TextValidationBehavior));

    VisualElement? _view;
    Style? _validStyle;

    public int MinimumLength { get => (int)GetValue(MinimumLengthProperty); set => SetValue(MinimumLengthProperty, value); }
    public string? RegexPattern { get => (string?)GetValue(RegexPatternProperty); set => SetValue(RegexPatternProperty, value); }
    public TextDecorationFlags DecorationFlags { get => (TextDecorationFlags)GetValue(DecorationFlagsProperty); set => SetValue(DecorationFlagsProperty, value); }
    public Style? InvalidStyle { get => (Style?)GetValue(InvalidStyleProperty); set => SetValue(InvalidStyleProperty, value); }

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

    protected string Decorate(object? value)
    {
        var text = value?.ToString() ?? "";
        if (DecorationFlags.HasFlag(TextDecorationFlags.TrimStart)) text = text.TrimStart();
        if (DecorationFlags.HasFlag(TextDecorationFlags.TrimEnd)) text = text.TrimEnd();
        return text;
    }

    protected override ValueTask<bool> ValidateAsync(object value, CancellationToken token)
    {
        var text = Decorate(value);
        return new(text.Length >= MinimumLength && (string.IsNullOrEmpty(RegexPattern) || Regex.IsMatch(text, RegexPattern)));
    }
}

public class EmailValidationBehavior : TextValidationBehavior
{
    public EmailValidationBehavior() => RegexPattern = @"^[^@\s]+@[^@\s]+\.[^@\s]+$";
}

public class RequiredStringValidationBehavior : TextValidationBehavior
{
    public static readonly BindableProperty RequiredStringProperty =
        BindableProperty.Create(nameof(RequiredString), typeof(string), typeof(RequiredStringValidationBehavior));

    public string? RequiredString { get => (string?)GetValue(RequiredStringProperty); set => SetValue(RequiredStringProperty, value); }

    protected override ValueTask<bool> ValidateAsync(object value, CancellationToken token)
        => new(value?.ToString() == RequiredString);
}
