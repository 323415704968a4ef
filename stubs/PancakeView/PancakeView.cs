// Stand-in for the PancakeView package, which this machine cannot get: only the members the app
// calls, as a plain content layout that keeps its corner radius, border and shadow flag.
namespace PancakeView;

public class PancakeView : ContentView
{
    public static readonly BindableProperty HasShadowProperty =
        BindableProperty.Create(nameof(HasShadow), typeof(bool), typeof(PancakeView), false);

    public static readonly BindableProperty BorderProperty =
        BindableProperty.Create(nameof(Border), typeof(Border), typeof(PancakeView));

    public static readonly BindableProperty CornerRadiusProperty =
        BindableProperty.Create(nameof(CornerRadius), typeof(CornerRadius), typeof(PancakeView), default(CornerRadius));

    public bool HasShadow { get => (bool)GetValue(HasShadowProperty); set => SetValue(HasShadowProperty, value); }
    public Border? Border { get => (Border?)GetValue(BorderProperty); set => SetValue(BorderProperty, value); }
    public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
}

public enum BorderDrawingStyle { Inside, Outside }

public class Border : BindableObject
{
    public Color? Color { get; set; }
    public BorderDrawingStyle DrawingStyle { get; set; }
    public double Thickness { get; set; }
}
