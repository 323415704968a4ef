// Stand-in for CommunityToolkit.Maui's Expander and LazyView (only the members the app uses). The Expander's
// header toggles IsExpanded through a TapGestureRecognizer command, so a host without a screen can tap it.
namespace CommunityToolkit.Maui.Views;

[ContentProperty(nameof(Content))]
public class Expander : VerticalStackLayout
{
    public static readonly BindableProperty HeaderProperty =
        BindableProperty.Create(nameof(Header), typeof(IView), typeof(Expander), propertyChanged: OnHeaderChanged);

    public static readonly BindableProperty ContentProperty =
        BindableProperty.Create(nameof(Content), typeof(IView), typeof(Expander), propertyChanged: (b, _, _) => ((Expander)b).Arrange());

    public static readonly BindableProperty IsExpandedProperty =
        BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(Expander), false, BindingMode.TwoWay,
            propertyChanged: (b, _, _) => ((Expander)b).Arrange());

    public IView? Header { get => (IView?)GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
    public IView? Content { get => (IView?)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
    public bool IsExpanded { get => (bool)GetValue(IsExpandedProperty); set => SetValue(IsExpandedProperty, value); }

    public Action<TappedEventArgs>? HandleHeaderTapped { get; set; }

    static void OnHeaderChanged(BindableObject b, object oldValue, object newValue)
    {
        var expander = (Expander)b;
        if (newValue is View header)
            header.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(p => expander.OnHeaderTapped(new TappedEventArgs(p))) });
        expander.Arrange();
    }

    void OnHeaderTapped(TappedEventArgs e)
    {
        IsExpanded = !IsExpanded;
        HandleHeaderTapped?.Invoke(e);
    }

    void Arrange()
    {
        Children.Clear();
        if (Header is not null) Children.Add(Header);
        if (IsExpanded && Content is not null) Children.Add(Content);
    }
}

public class LazyView<TView> : ContentView where TView : View, new()
{
    public bool HasLazyViewLoaded { get; private set; }

    public virtual ValueTask LoadViewAsync(CancellationToken token = default)
    {
        Content = new TView { BindingContext = BindingContext };
        HasLazyViewLoaded = true;
        return ValueTask.CompletedTask;
    }
}
