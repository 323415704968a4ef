// Stand-in for the Sharpnado.Tabs.Maui package, which this machine cannot get: only the members the app calls.
// TabHostView lays its tabs out in a row, selects a tab when it is tapped (a TapGestureRecognizer command, so a host
// without a screen can tap it) and marks the selected one; ViewSwitcher shows only its selected child.
[assembly: XmlnsDefinition("http://sharpnado.com", "Sharpnado.Tabs")]

namespace Sharpnado.Tabs;

public class TabItem : ContentView
{
    public static readonly BindableProperty IsSelectedProperty = BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(TabItem), false);

    public bool IsSelected { get => (bool)GetValue(IsSelectedProperty); set => SetValue(IsSelectedProperty, value); }
}

/// <summary>
/// Label, LabelSize and the two colors are only stored, and this stub sets no content, so a text
/// tab shows nothing; the package's text tab draws its label in the selected or unselected color.
/// </summary>
public class TabTextItem : TabItem
{
    public static readonly BindableProperty LabelProperty = BindableProperty.Create(nameof(Label), typeof(string), typeof(TabTextItem));
    public static readonly BindableProperty LabelSizeProperty = BindableProperty.Create(nameof(LabelSize), typeof(double), typeof(TabTextItem), 14d);
    public static readonly BindableProperty SelectedLabelColorProperty = BindableProperty.Create(nameof(SelectedLabelColor), typeof(Color), typeof(TabTextItem));
    public static readonly BindableProperty UnselectedLabelColorProperty = BindableProperty.Create(nameof(UnselectedLabelColor), typeof(Color), typeof(TabTextItem));

    public string? Label { get => (string?)GetValue(LabelProperty); set => SetValue(LabelProperty, value); }
    public double LabelSize { get => (double)GetValue(LabelSizeProperty); set => SetValue(LabelSizeProperty, value); }
    public Color? SelectedLabelColor { get => (Color?)GetValue(SelectedLabelColorProperty); set => SetValue(SelectedLabelColorProperty, value); }
    public Color? UnselectedLabelColor { get => (Color?)GetValue(UnselectedLabelColorProperty); set => SetValue(UnselectedLabelColorProperty, value); }
}

/// <summary>
/// No underline is drawn here, unlike the package's underlined tab.
/// </summary>
public class UnderlinedTabItem : TabTextItem { }

// Tabs written as its children in XAML are its tabs.
[ContentProperty(nameof(Tabs))]
public class TabHostView : ContentView
{
    public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(TabHostView), -1, BindingMode.TwoWay,
        propertyChanged: (b, _, n) => ((TabHostView)b).OnSelectedIndexChanged((int)n));

    readonly HorizontalStackLayout _row = new();

    public event EventHandler<SelectedPositionChangedEventArgs>? SelectedTabIndexChanged;

    public TabHostView()
    {
        Content = _row;
        Tabs.CollectionChanged += (_, _) =>
        {
            _row.Children.Clear();
            foreach (var tab in Tabs)
            {
                if (!tab.GestureRecognizers.OfType<TapGestureRecognizer>().Any(t => t.CommandParameter == this))
                    tab.GestureRecognizers.Add(new TapGestureRecognizer { CommandParameter = this, Command = new Command(() => SelectedIndex = Tabs.IndexOf(tab)) });
                _row.Children.Add(tab);
            }
            MarkSelected();
        };
    }

    public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
    public System.Collections.ObjectModel.ObservableCollection<TabItem> Tabs { get; } = new();

    void OnSelectedIndexChanged(int index)
    {
        MarkSelected();
        SelectedTabIndexChanged?.Invoke(this, new SelectedPositionChangedEventArgs(index));
    }

    void MarkSelected()
    {
        for (var i = 0; i < Tabs.Count; i++)
            Tabs[i].IsSelected = i == SelectedIndex;
    }
}

public class ViewSwitcher : Grid
{
    public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(ViewSwitcher), -1, BindingMode.TwoWay,
        propertyChanged: (b, _, _) => ((ViewSwitcher)b).ShowSelected());

    public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
    public bool Animate { get; set; }

    protected override void OnChildAdded(Element child)
    {
        base.OnChildAdded(child);
        ShowSelected();
    }

    void ShowSelected()
    {
        for (var i = 0; i < Children.Count; i++)
            if (Children[i] is VisualElement view)
                view.IsVisible = i == SelectedIndex;
    }
}
