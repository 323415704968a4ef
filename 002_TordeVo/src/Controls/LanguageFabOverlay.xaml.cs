/*
 * Shows, only in the test environment, a small side panel for switching the display culture
 * between pt-BR and es-AR, or for switching the backend environment along with the culture. A tap
 * or a left swipe slides the panel to TranslationX 0. A right swipe, a second tap or the auto-hide
 * timer slides it back to CollapsedTranslationX. Every handler shares the _revealed flag: the
 * toggle taps do nothing while it is false, and UpdateInteractivity copies it onto the toggle
 * border. Each reveal restarts a cancellable delay that collapses the panel when it runs out.
 */
using DryIoc;
using TordeVo.AppConfig;
using TordeVo.Helpers;
using TordeVo.Services;

namespace TordeVo.Controls;

/// <summary>
/// Botão flutuante (FAB) que alterna entre PT-BR e ES-AR.
/// Três modos de operação:
///   1. Visibilidade: controla se o FAB aparece ou não
///   2. Reveal manual: ao tocar na bandeira recolhida, revela o FAB
///   3. Auto-hide: recolhe automaticamente após delay configurável
/// </summary>
public partial class LanguageFabOverlay : ContentView
{
    /// <summary>
    /// Offset of the collapsed panel. RevealAsync reads it again on every collapse, so a changed
    /// value takes effect on the next slide back.
    /// </summary>
    public static readonly BindableProperty CollapsedTranslationXProperty = BindableProperty.Create(
        nameof(CollapsedTranslationX), typeof(double), typeof(LanguageFabOverlay), 67d);

    public static readonly BindableProperty AutoHideMsProperty = BindableProperty.Create(
        nameof(AutoHideMs), typeof(int), typeof(LanguageFabOverlay), 3000);

    /// <summary>
    /// Delay used after a language toggle in place of AutoHideMs, so with the defaults the panel
    /// closes after 1500 ms instead of 3000 ms.
    /// </summary>
    public static readonly BindableProperty AfterToggleHideMsProperty = BindableProperty.Create(
        nameof(AfterToggleHideMs), typeof(int), typeof(LanguageFabOverlay), 1500);

    /// <summary>
    /// The change callback recomputes IsVisible, so setting this to true is not enough outside the
    /// test environment.
    /// </summary>
    public static readonly BindableProperty IsFabVisibleProperty = BindableProperty.Create(
        nameof(IsFabVisible), typeof(bool), typeof(LanguageFabOverlay), true,
        propertyChanged: (b, o, n) => ((LanguageFabOverlay)b).UpdateEffectiveVisibility());

    private bool _revealed;
    /// <summary>
    /// Replaced on every timer start after the previous one is cancelled, so only the newest
    /// pending delay can collapse the panel.
    /// </summary>
    private CancellationTokenSource? _autoHideCts;

    private readonly LocalizationResourceManager.Maui.ILocalizationResourceManager _loc;

    // ── Propriedades ────────────────────────────────────────────────────────

    public bool IsFabVisible
    {
        get => (bool)GetValue(IsFabVisibleProperty);
        set => SetValue(IsFabVisibleProperty, value);
    }

    public double CollapsedTranslationX
    {
        get => (double)GetValue(CollapsedTranslationXProperty);
        set => SetValue(CollapsedTranslationXProperty, value);
    }

    public int AutoHideMs
    {
        get => (int)GetValue(AutoHideMsProperty);
        set => SetValue(AutoHideMsProperty, value);
    }

    public int AfterToggleHideMs
    {
        get => (int)GetValue(AfterToggleHideMsProperty);
        set => SetValue(AfterToggleHideMsProperty, value);
    }

    // ── Construtor ──────────────────────────────────────────────────────────

    public LanguageFabOverlay()
    {
        InitializeComponent();

        // Resolved from the global container during construction, so the container must be
        // configured before this control is created.
        _loc = AppConfig.PrisaviaSettings.Instances.Container.Resolve<LocalizationResourceManager.Maui.ILocalizationResourceManager>();

        LangToggleOverlay.TranslationX = CollapsedTranslationX;
        UpdateAppearance();
        UpdateInteractivity();
        UpdateEffectiveVisibility();
        // The label is set now and again on Loaded, since settings may change between construction
        // and display.
        Loaded += (s, e) => UpdateApiButtonText();
        UpdateApiButtonText();
    }

    private void UpdateApiButtonText()
    {
        if (LabelApiSwitch is null) return;
        // A base URL containing "-arg" gives "AR"; any other URL, or a null one, gives "BR".
        var isArg = PrisaviaSettings.Backend.ApiBaseUrl?.Contains("-arg") == true;
        LabelApiSwitch.Text = isArg ? "API ATUAL: AR" : "API ATUAL: BR";
    }

    private void UpdateEffectiveVisibility()
    {
        IsVisible = PrisaviaSettings.IsRunningOnTestEnviroment && IsFabVisible;
    }

    private void UpdateAppearance()
    {
        if (LanguageToggleImage is null || LanguageToggleBorder is null)
            return;

        // The flag shows the language a tap would switch to: the Brazilian flag while Spanish is
        // active.
        bool isSpanish = LocaleHelper.IsSpanish;
        LanguageToggleImage.Source = ImageSource.FromFile(isSpanish ? "brazilflag.png" : "argentinaflag.png");

        if (isSpanish)
        {
            LanguageToggleBorder.BackgroundColor = Color.FromArgb("#0B3B0B");
            LanguageToggleBorder.Stroke = Color.FromArgb("#FFDF00");
        }
        else
        {
            LanguageToggleBorder.BackgroundColor = Color.FromArgb("#1E3A5F");
            LanguageToggleBorder.Stroke = Color.FromArgb("#75AADB");
        }
    }

    private void UpdateInteractivity()
    {
        if (LanguageToggleBorder is null)
            return;

        // Disabling input while collapsed means only the reveal gestures reach the control until
        // the panel is open.
        LanguageToggleBorder.IsEnabled = _revealed;
        LanguageToggleBorder.InputTransparent = !_revealed;
    }

    // ── Auto-hide timer ─────────────────────────────────────────────────────

    private void StartAutoHideTimer(int? overrideMs = null)
    {
        _autoHideCts?.Cancel();
        _autoHideCts = new CancellationTokenSource();
        int delay = overrideMs ?? AutoHideMs;
        _ = AutoHideAsync(_autoHideCts.Token, delay);
    }

    private async Task AutoHideAsync(CancellationToken token, int delay)
    {
        try
        {
            await Task.Delay(delay, token);
            // The token is checked after the delay, so a restart that races the end of the delay
            // cannot collapse the panel.
            if (token.IsCancellationRequested)
                return;

            await RevealAsync(false);
        }
        catch (TaskCanceledException) { }
    }

    private async Task RevealAsync(bool reveal)
    {
        // The flag is set before the 200 ms slide, so the toggle taps are blocked or allowed for
        // the whole animation.
        _revealed = reveal;
        UpdateInteractivity();

        double target = reveal ? 0 : CollapsedTranslationX;
        await LangToggleOverlay.TranslateTo(target, 0, 200u, Easing.CubicOut);

        // A reveal arms the timer. A collapse cancels any pending timer so it cannot fire after a
        // manual close.
        if (reveal)
            StartAutoHideTimer();
        else
            _autoHideCts?.Cancel();
    }

    // ── Handlers ────────────────────────────────────────────────────────────

    private void OnToggleLanguageTapped(object sender, EventArgs e)
    {
        if (!_revealed) return;

        PerformCultureSwitch();
        UpdateAppearance();

        StartAutoHideTimer(AfterToggleHideMs);
        AppDialogService.ShowToastSuccess("Idioma visual alterado (API mantida)", 3);
    }

    private async void OnToggleApiTapped(object sender, EventArgs e)
    {
        if (!_revealed) return;

        // Switching the API also flips the culture before the environment is toggled.
        PerformCultureSwitch();
        UpdateAppearance();

        PrisaviaSettings.SetEnviroment(!PrisaviaSettings.IsRunningOnTestEnviroment);
        UpdateApiButtonText();

        // Clears credentials and session data so the user has to log in again against the newly
        // selected backend.
        PrisaviaSettings.Auth.IsLogged = false;
        PrisaviaSettings.Auth.Token = null;
        PrisaviaSettings.Session.PushToken = string.Empty;
        PrisaviaSettings.Auth.TokenValidUntil = DateTime.MinValue;
        PrisaviaSettings.Session.CurrentTip = null;
        PrisaviaSettings.User.Password = null;
        PrisaviaSettings.User.CurrentUserJsonData = null;

        SentryUserHelper.Clear();

        // Collapses the panel before navigating to login, then reports the environment based on
        // the culture that was just switched.
        await RevealAsync(false);

        await AppUtils.GoToLogin(null, true);

        var api = LocaleHelper.IsArgentinian ? "ARGENTINA" : "BRASIL";
        await AppDialogService.ShowToastSuccess($"Ambiente alterado para: {api}", 3);
    }

    /// <summary>
    /// Lógica única para troca de cultura: ResourceManager.CurrentCulture,
    /// CultureInfo.CurrentCulture/CurrentUICulture e PrisaviaSettings.Localization.
    /// </summary>
    private void PerformCultureSwitch()
    {
        // Spanish gives pt-BR and anything else gives es-AR. The resource manager, the thread
        // cultures and the stored setting are updated together so they stay in agreement.
        var newCulture = LocaleHelper.IsSpanish
            ? new System.Globalization.CultureInfo("pt-BR")
            : new System.Globalization.CultureInfo("es-AR");

        _loc.CurrentCulture = newCulture;
        System.Globalization.CultureInfo.CurrentCulture = newCulture;
        System.Globalization.CultureInfo.CurrentUICulture = newCulture;
        PrisaviaSettings.Localization.CurrentCulture = newCulture;
    }

    private async void OnLanguageFabRevealTapped(object sender, EventArgs e)
    {
        // A tap opens the panel when it is closed and closes it when it is open.
        await RevealAsync(!_revealed);
    }

    private async void OnLanguageFabSwiped(object sender, SwipedEventArgs e)
    {
        // A left swipe only opens and a right swipe only closes; other directions, or a swipe
        // matching the current state, do nothing.
        if (e.Direction == SwipeDirection.Left && !_revealed)
            await RevealAsync(true);
        else if (e.Direction == SwipeDirection.Right && _revealed)
            await RevealAsync(false);
    }
}
