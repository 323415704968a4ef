// Stand-in for CommunityToolkit.Maui's StateContainer / StateView attached properties (only the members the app
// uses): when CurrentState changes, the layout shows the state view whose StateKey matches it, or its own
// children again when the state is empty.
using System.Runtime.CompilerServices;

namespace CommunityToolkit.Maui.Layouts;

public static class StateView
{
    public static readonly BindableProperty StateKeyProperty =
        BindableProperty.CreateAttached("StateKey", typeof(string), typeof(StateView), null);

    public static string? GetStateKey(BindableObject b) => (string?)b.GetValue(StateKeyProperty);

    public static void SetStateKey(BindableObject b, string? value) => b.SetValue(StateKeyProperty, value);
}

public static class StateContainer
{
    static readonly ConditionalWeakTable<Layout, List<IView>> OwnChildren = new();

    // A list type that no layout is: XAML adds a lone state view to it rather than taking the view for the list.
    public static readonly BindableProperty StateViewsProperty =
        BindableProperty.CreateAttached("StateViews", typeof(List<View>), typeof(StateContainer), null,
            defaultValueCreator: _ => new List<View>());

    public static readonly BindableProperty CurrentStateProperty =
        BindableProperty.CreateAttached("CurrentState", typeof(string), typeof(StateContainer), null,
            propertyChanged: (b, _, state) => ShowState(b, (string?)state));

    public static List<View> GetStateViews(BindableObject b) => (List<View>)b.GetValue(StateViewsProperty);

    public static void SetStateViews(BindableObject b, List<View> value) => b.SetValue(StateViewsProperty, value);

    public static string? GetCurrentState(BindableObject b) => (string?)b.GetValue(CurrentStateProperty);

    public static void SetCurrentState(BindableObject b, string? value) => b.SetValue(CurrentStateProperty, value);

    static void ShowState(BindableObject b, string? state)
    {
        if (b is not Layout layout)
            return;
        var own = OwnChildren.GetValue(layout, l => l.Children.ToList());
        layout.Children.Clear();
        if (string.IsNullOrEmpty(state))
        {
            foreach (var child in own)
                layout.Children.Add(child);
            return;
        }
        var view = GetStateViews(layout).FirstOrDefault(v => StateView.GetStateKey(v) == state)
                   ?? throw new ArgumentException($"No state view with StateKey '{state}'");
        view.BindingContext ??= layout.BindingContext;
        layout.Children.Add(view);
    }
}
