// Stand-in for CommunityToolkit.Maui's text validation behaviors (only the members the app uses): they follow the
// input's text through ValidationBehavior and check its length and pattern.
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

    public int MinimumLength { get => (int)GetValue(MinimumLengthProperty); set => SetValue(MinimumLengthProperty, value); }
    public string? RegexPattern { get => (string?)GetValue(RegexPatternProperty); set => SetValue(RegexPatternProperty, value); }
    public TextDecorationFlags DecorationFlags { get => (TextDecorationFlags)GetValue(DecorationFlagsProperty); set => SetValue(DecorationFlagsProperty, value); }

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
