// Stand-in for the SkiaSharp.Extended.UI.Maui package, which this machine cannot get: only the members the app
// calls. SKLottieView is a plain view that keeps its animation source and repeat settings; nothing is played.
namespace SkiaSharp.Extended.UI.Controls;

public enum SKLottieRepeatMode { Restart, Reverse }

public abstract class SKLottieImageSource : Element { }

public class SKStreamLottieImageSource : SKLottieImageSource
{
    public Func<CancellationToken, Task<Stream?>>? Stream { get; set; }
}

public class SKLottieView : View
{
    public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(SKLottieImageSource), typeof(SKLottieView));
    public static readonly BindableProperty RepeatCountProperty = BindableProperty.Create(nameof(RepeatCount), typeof(int), typeof(SKLottieView), 0);
    public static readonly BindableProperty RepeatModeProperty = BindableProperty.Create(nameof(RepeatMode), typeof(SKLottieRepeatMode), typeof(SKLottieView), SKLottieRepeatMode.Restart);

    public SKLottieImageSource? Source { get => (SKLottieImageSource?)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
    public int RepeatCount { get => (int)GetValue(RepeatCountProperty); set => SetValue(RepeatCountProperty, value); }
    public SKLottieRepeatMode RepeatMode { get => (SKLottieRepeatMode)GetValue(RepeatModeProperty); set => SetValue(RepeatModeProperty, value); }
}
