using TordeVo.Strategy.Interfaces;

namespace TordeVo.Behaviors;

/// <summary>
/// Formats an entry's text by the strategy as it is typed: text the strategy accepts is rewritten
/// in the strategy's format.
/// </summary>
public class BaseDynamicEntryBehavior<TStrategy> : Behavior<Entry> where TStrategy : IEntryFormatStrategy, new()
{
    private readonly TStrategy _strategy = new();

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

    private void OnTextChanged(object? sender, TextChangedEventArgs e)
    {
        // Setting the formatted text raises this again, with text already in its format.
        if (sender is Entry entry && e.NewTextValue is { } text && _strategy.IsValid(text))
            entry.Text = _strategy.Format(text);
    }
}
