// Stand-in for the Plugin.SegmentedControl.Maui package, which this machine cannot get: only the
// members the app calls. A plain row of option buttons: a tap selects that option (SelectedSegment,
// SelectedIndexChanged), and the colours mark the selected one.
namespace Plugin.SegmentedControl.Maui;

public class SelectedIndexChangedEventArgs : EventArgs
{
    public int NewValue { get; init; }
}

public class SegmentedControlOption : Button
{
}

public class SegmentedControl : HorizontalStackLayout
{
    static BindableProperty ColorProperty(string name) =>
        BindableProperty.Create(name, typeof(Color), typeof(SegmentedControl), null, propertyChanged: (b, _, _) => ((SegmentedControl)b).Paint());

    public static readonly BindableProperty SelectedSegmentProperty = BindableProperty.Create(nameof(SelectedSegment), typeof(int), typeof(SegmentedControl), 0, BindingMode.TwoWay,
        propertyChanged: (b, _, n) => ((SegmentedControl)b).OnSelectedSegmentChanged((int)n));
    public static readonly BindableProperty TextColorProperty = ColorProperty(nameof(TextColor));
    public static readonly BindableProperty TintColorProperty = ColorProperty(nameof(TintColor));
    public static readonly BindableProperty SelectedTextColorProperty = ColorProperty(nameof(SelectedTextColor));
    public static readonly BindableProperty DisabledBackgroundColorProperty = ColorProperty(nameof(DisabledBackgroundColor));
    public static readonly BindableProperty DisabledTintColorProperty = ColorProperty(nameof(DisabledTintColor));
    public static readonly BindableProperty DisabledTextColorProperty = ColorProperty(nameof(DisabledTextColor));

    public int SelectedSegment { get => (int)GetValue(SelectedSegmentProperty); set => SetValue(SelectedSegmentProperty, value); }
    public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
    public Color TintColor { get => (Color)GetValue(TintColorProperty); set => SetValue(TintColorProperty, value); }
    public Color SelectedTextColor { get => (Color)GetValue(SelectedTextColorProperty); set => SetValue(SelectedTextColorProperty, value); }
    public Color DisabledBackgroundColor { get => (Color)GetValue(DisabledBackgroundColorProperty); set => SetValue(DisabledBackgroundColorProperty, value); }
    public Color DisabledTintColor { get => (Color)GetValue(DisabledTintColorProperty); set => SetValue(DisabledTintColorProperty, value); }
    public Color DisabledTextColor { get => (Color)GetValue(DisabledTextColorProperty); set => SetValue(DisabledTextColorProperty, value); }

    public event EventHandler<SelectedIndexChangedEventArgs>? SelectedIndexChanged;

    public SegmentedControl() => PropertyChanged += (_, e) => { if (e.PropertyName == nameof(IsEnabled)) Paint(); };

    protected override void OnChildAdded(Element child)
    {
        base.OnChildAdded(child);
        if (child is SegmentedControlOption option)
            option.Clicked += (_, _) => SelectedSegment = Children.IndexOf(option);
        Paint();
    }

    void OnSelectedSegmentChanged(int index)
    {
        SelectedIndexChanged?.Invoke(this, new SelectedIndexChangedEventArgs { NewValue = index });
        Paint();
    }

    void Paint()
    {
        foreach (var option in Children.OfType<SegmentedControlOption>())
        {
            var selected = Children.IndexOf(option) == SelectedSegment;
            // TintColor only fills the selected option here, and no border or divider is drawn.
            // The library also outlines the segments in the tint colour.
            option.BackgroundColor = IsEnabled ? (selected ? TintColor : null) : (selected ? DisabledTintColor : DisabledBackgroundColor);
            option.TextColor = IsEnabled ? (selected ? SelectedTextColor : TextColor) : DisabledTextColor;
        }
    }
}
