using System.Globalization;

namespace TordeVo.Behaviors;

/// <summary>
/// Writes a name as it is typed with each word capitalised: "maria da silva" becomes "Maria Da Silva".
/// </summary>
public class TitleCaseBehavior : Behavior<Entry>
{
    protected override void OnAttachedTo(Entry bindable)
    {
        bindable.TextChanged += OnTextChanged;
        base.OnAttachedTo(bindable);
    }

    protected override void OnDetachingFrom(Entry bindable)
    {
        bindable.TextChanged -= OnTextChanged;
        base.OnDetachingFrom(bindable);
    }

    private static void OnTextChanged(object sender, TextChangedEventArgs e)
    {
        if (sender is not Entry entry || string.IsNullOrEmpty(e.NewTextValue))
            return;

        var titleCase = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(e.NewTextValue.ToLower());
        if (titleCase != e.NewTextValue)
            entry.Text = titleCase;
    }
}
