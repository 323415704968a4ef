/*
 * Wraps a cached image in a reusable view whose tap can open a full-size photo popup and then run
 * a bound command. Four bindable properties carry the image address, the popup switch, a
 * visibility flag and the command, and the constructor points the inner image's bindings at the
 * control itself. On a tap, ShouldShowPopup decides whether a PopUpPhotosView is pushed, and the
 * command runs with the same address only after that push has been awaited.
 */
using TordeVo.AppConfig;
using Mopups.Services;

namespace TordeVo.Controls;

public partial class CustomCachedImage : ContentView
{
    #region Propriedades e Construtor

    public static readonly BindableProperty ImageUrlProperty = BindableProperty.Create(
        nameof(ImageUrl), 
        typeof(string), 
        typeof(CustomCachedImage)
    );
    public static readonly BindableProperty ShowPopupPhotoProperty = BindableProperty.Create(
        nameof(ShowPopupPhoto), 
        typeof(bool), 
        typeof(CustomCachedImage),
        false
    );
    public static readonly BindableProperty PhotoIsVisibleProperty = BindableProperty.Create(
        nameof(PhotoIsVisible),
        typeof(bool),
        typeof(CustomCachedImage),
        false
    );
    public static readonly BindableProperty CommandProperty = BindableProperty.Create(
        nameof(Command),
        typeof(CommunityToolkit.Mvvm.Input.RelayCommand<string>),
        typeof(CustomCachedImage),
        null
    );

    public string ImageUrl
    {
        get => (string)GetValue(ImageUrlProperty);
        set => SetValue(ImageUrlProperty, value);
    }
    public bool ShowPopupPhoto
    {
        get => (bool)GetValue(ShowPopupPhotoProperty);
        set => SetValue(ShowPopupPhotoProperty, value);
    }
    public bool PhotoIsVisible
    {
        get => (bool)GetValue(PhotoIsVisibleProperty);
        set => SetValue(PhotoIsVisibleProperty, value);
    }
    public CommunityToolkit.Mvvm.Input.RelayCommand<string> Command
    {
        get => (CommunityToolkit.Mvvm.Input.RelayCommand<string>)GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    public CustomCachedImage()
    {
        InitializeComponent();
        // Pointing the inner image at this control lets its XAML bindings read this control's
        // properties instead of inheriting the BindingContext of the page that hosts it.
        cachedImage.BindingContext = this;
    }

    #endregion

    #region Eventos

    /// <summary>
    /// Event handlers have to be async void, so every failure has to be caught here. ShowPopupAsync
    /// handles its own errors, so this catch mainly receives errors thrown by the command.
    /// </summary>
    private async void OnImageTapped(
        object sender,
        Microsoft.Maui.Controls.TappedEventArgs tappedEventArgs)
    {
        try
        {
            if (ShouldShowPopup())
                await ShowPopupAsync();

            // Runs whether or not a popup was shown, and also when ImageUrl is null or empty, so
            // the command has to accept those values.
            Command?.Execute(ImageUrl);
        }
        catch (System.Exception ex)
        {
            Services.AnalyticsService.Instance.TrackException(ex);
        }
    }

    #endregion

    #region Metodos Privados

    private bool ShouldShowPopup()
    {
        // For a null address the null-conditional call gives null, and the comparison with true
        // turns that into false. The case is ignored, so 'photo.SVG' counts as SVG.
        bool isSvgPhoto = ImageUrl?.EndsWith(".svg", System.StringComparison.OrdinalIgnoreCase) == true;
        // With ShowPopupPhoto true, 'a.jpg' gives true, while 'a.svg', null or an empty string
        // give false.
        return ShowPopupPhoto && !string.IsNullOrEmpty(ImageUrl) && !isSvgPhoto;
    }
    private async Task ShowPopupAsync()
    {
        try
        {
            var popup = new PopUpPhotosView(ImageUrl);
            await MopupService.Instance.PushAsync(popup);
        }
        catch (System.Exception ex)
        {
            // Errors are logged and tracked but not rethrown, so a failed push still lets
            // OnImageTapped go on to execute the command.
            AppUtils.LogApp(ex);
            Services.AnalyticsService.Instance.TrackException(ex);
        }
    }

    #endregion
}
