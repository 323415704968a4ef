// Stand-in for the FFImageLoading.Maui package, which this machine cannot get: only the members the app calls.
// CachedImage and SvgCachedImage are Images that carry the loading options the app's XAML sets.
using FFImageLoading.Cache;
using FFImageLoading.Work;

namespace FFImageLoading.Maui;

public class CachedImage : Image
{
    public static readonly BindableProperty CacheTypeProperty = BindableProperty.Create(nameof(CacheType), typeof(CacheType?), typeof(CachedImage));
    public static readonly BindableProperty DownsampleToViewSizeProperty = BindableProperty.Create(nameof(DownsampleToViewSize), typeof(bool), typeof(CachedImage), false);
    public static readonly BindableProperty LoadingPlaceholderProperty = BindableProperty.Create(nameof(LoadingPlaceholder), typeof(ImageSource), typeof(CachedImage));
    public static readonly BindableProperty ErrorPlaceholderProperty = BindableProperty.Create(nameof(ErrorPlaceholder), typeof(ImageSource), typeof(CachedImage));

    public CacheType? CacheType { get => (CacheType?)GetValue(CacheTypeProperty); set => SetValue(CacheTypeProperty, value); }
    public bool DownsampleToViewSize { get => (bool)GetValue(DownsampleToViewSizeProperty); set => SetValue(DownsampleToViewSizeProperty, value); }
    public ImageSource? LoadingPlaceholder { get => (ImageSource?)GetValue(LoadingPlaceholderProperty); set => SetValue(LoadingPlaceholderProperty, value); }
    public ImageSource? ErrorPlaceholder { get => (ImageSource?)GetValue(ErrorPlaceholderProperty); set => SetValue(ErrorPlaceholderProperty, value); }
    public List<ITransformation> Transformations { get; set; } = new();
}

public class SvgCachedImage : CachedImage
{
    public static readonly BindableProperty ReplaceStringMapProperty = BindableProperty.Create(nameof(ReplaceStringMap), typeof(Dictionary<string, string>), typeof(SvgCachedImage));

    public Dictionary<string, string>? ReplaceStringMap { get => (Dictionary<string, string>?)GetValue(ReplaceStringMapProperty); set => SetValue(ReplaceStringMapProperty, value); }
}

public static class MauiAppBuilderExtensions
{
    /// <summary>
    /// Only registers the shared ImageService; FFImageLoading's own UseFFImageLoading also adds the
    /// handler that loads and draws CachedImage, so here a CachedImage draws as a plain Image.
    /// </summary>
    public static MauiAppBuilder UseFFImageLoading(this MauiAppBuilder builder)
    {
        builder.Services.AddSingleton(ImageService.Instance);
        return builder;
    }
}
