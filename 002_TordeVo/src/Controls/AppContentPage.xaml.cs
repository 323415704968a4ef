using AndroidX.Core.View;
using TordeVo.AppConfig;
using TordeVo.Common.Extensions;
using TordeVo.Extensions;
using TordeVo.Services;
using TordeVo.ViewModels;
using TordeVo.Views;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Prism.Navigation;
using System.Threading.Tasks;
using AndroidView = Android.Views.View;

namespace TordeVo.Controls;

public partial class AppContentPage : ContentPage, IConfirmNavigationAsync
{
    public static readonly BindableProperty HasBackButtonProperty =
        BindableProperty.Create(nameof(HasBackButton), typeof(bool), typeof(AppContentPage), true, BindingMode.TwoWay, propertyChanged: HasBackButtonPropertyChanged);

    public static readonly BindableProperty HeaderCornerRadiusProperty =
        BindableProperty.Create(nameof(HeaderCornerRadius), typeof(CornerRadius), typeof(AppContentPage), default(CornerRadius), BindingMode.TwoWay, propertyChanged: HeaderCornerRadiusPropertyChanged);

    public static readonly BindableProperty HeaderBackgroundColorProperty =
        BindableProperty.Create(nameof(HeaderBackgroundColor), typeof(Color), typeof(AppContentPage), Colors.Transparent, BindingMode.TwoWay, propertyChanged: HeaderBackgroundColorPropertyChanged);

    public static readonly BindableProperty TitleViewProperty =
        BindableProperty.Create(nameof(TitleView), typeof(View), typeof(AppContentPage), null, BindingMode.TwoWay, propertyChanged: TitleViewPropertyChanged);

    bool _backTapped;

    public ViewModelBase ViewModel { get; set; }


    public Label BackButton { get; set; }

    public BoxView HeaderBoxView { get; set; }


    static void HasBackButtonPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        => (bindable as AppContentPage).BackButton.IsVisible = (bool)newvalue;

    static void HeaderCornerRadiusPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        => (bindable as AppContentPage).HeaderBoxView.CornerRadius = (CornerRadius)newvalue;

    static void HeaderBackgroundColorPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        => (bindable as AppContentPage).HeaderBoxView.BackgroundColor = (Color)newvalue;

    static void TitleViewPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
    { }


    public View TitleView
    {
        get => (View)GetValue(TitleViewProperty);
        set => SetValue(TitleViewProperty, value);
    }


    public bool HasBackButton
    {
        get => (bool)GetValue(HasBackButtonProperty);
        set => SetValue(HasBackButtonProperty, value);
    }


    public CornerRadius HeaderCornerRadius
    {
        get => (CornerRadius)GetValue(HeaderCornerRadiusProperty);
        set => SetValue(HeaderCornerRadiusProperty, value);
    }

    public Color HeaderBackgroundColor
    {
        get => (Color)GetValue(HeaderBackgroundColorProperty);
        set => SetValue(HeaderBackgroundColorProperty, value);
    }

    public AppContentPage()
    {
#if ANDROID
        Padding = new Thickness(0, PrisaviaSettings.Platform.Ios.InsetTop, 0, 0);
#else
        Padding = new Thickness(0, PrisaviaSettings.Platform.Ios.InsetTop, 0, 0);
#endif
        InitializeComponent();

        HasBackButton = true;
        PropertyChanged += AppContentPage_PropertyChanged;

#if ANDROID
        // Aplicar padding dinâmico para conteúdo abaixo da nav bar
        this.Loaded += AppContentPage_Loaded;
#endif
    }


    protected override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        if (GetTemplateChild(nameof(BackButton)) is Label backButton)
        {
            BackButton = backButton;
            BackButton.IsVisible = HasBackButton;
        }

        if (GetTemplateChild(nameof(HeaderBoxView)) is BoxView headerBoxView)
        {
            HeaderBoxView = headerBoxView;
            HeaderBoxView.CornerRadius = HeaderCornerRadius;
        }

        if (GetTemplateChild("TitleRow") is RowDefinition titleRow)
        {
            titleRow.Height = DeviceInfo.Current.Platform == DevicePlatform.iOS ? 64 : 76;
        }
    }


    protected override void OnAppearing()
    {
        base.OnAppearing();
        try
        {
            var pageName = GetType().Name;
            TordeVo.Services.AnalyticsService.Firebase?.LogScreenView(pageName);
        }
        catch (Exception exception)
        {
            TordeVo.Services.AnalyticsService.Instance.TrackException(exception);
        }

        MainActivity.BackButtonPressed += OnBackButtonPressedFromAndroid;
        BackButton.IsVisible = HasBackButton;
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();

        MainActivity.BackButtonPressed -= OnBackButtonPressedFromAndroid;
    }


    protected override void OnBindingContextChanged()
    {
        if (BindingContext is null)
            return;

        base.OnBindingContextChanged();

        if (BindingContext is not ViewModelBase vm)
            return;

        vm.View = this;
        ViewModel = vm;
    }
    void AppContentPage_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case nameof(BindingContext):
                _ = BindingContext;
                break;

            case nameof(Title):
                PropertyChanged -= AppContentPage_PropertyChanged;

                var title = Title.HasValue();

                if (DeviceInfo.Platform == DevicePlatform.WinUI)
                {
                    Title = string.Empty;
                }
                break;
        }
    }

    protected override bool OnBackButtonPressed()
    {
        if (_backTapped)
            return true;

        GoBackTapped();
        return true;
    }

    void OnBackButtonPressedFromAndroid(object sender, EventArgs e)
        => OnBackButtonPressed();

    public async Task GoBackTapped()
    {
        if (!HasBackButton)
            return;

        if (_backTapped)
            return;

        _backTapped = true;

        try
        {
            // Fecha qualquer drawer ou modal aberto
            foreach (var drawer in this.GetElementsOfType<BottomDrawer>())
            {
                if (drawer?.IsShowing == true)
                {
                    drawer.IsShowing = false;
                    _backTapped = false;
                    return;
                }
            }

            // Caso não tenha nada aberto, executa a navegação de volta
            if (Navigation != null && Navigation.NavigationStack.Count > 1)
            {
                var bindingContext = this.BindingContext;

                if (bindingContext is not ViewModelBase pageViewModel)
                    return;

                if (await pageViewModel.CanGoBackAsync())
                    await pageViewModel.NavigationService.GoBackAsync();
            }
        }
        catch (Exception ex)
        {
            // Exibe alerta amigável
            await AppDialogService.ShowToastError($"Erro ao tentar voltar: {ex.Message}");
        }
        finally
        {
            _backTapped = false; // libera o clique novamente
        }
    }

    private void AppContentPage_GoBackTapped(object sender, TappedEventArgs e)
    {
        GoBackTapped();
    }

    public Task<bool> CanNavigateAsync(INavigationParameters parameters)
    {
        // Fecha drawers ou modais antes de navegar para trás
        foreach (var drawer in this.GetElementsOfType<BottomDrawer>())
        {
            if (drawer?.IsShowing == true)
            {
                drawer.IsShowing = false;
                _backTapped = false;
                return Task.FromResult(true);
            }
        }

        // retorna true por padrão
        return Task.FromResult(true);
    }

    #region Android 16+

    private void AppContentPage_Loaded(object sender, EventArgs e)
    {
        try
        {
            if (Handler?.PlatformView is AndroidView nativeView)
            {
                ViewCompat.SetOnApplyWindowInsetsListener(nativeView, new OnApplyWindowInsetsListener((v, insets) =>
                {
                    var statusBarHeight = insets.GetInsets(WindowInsetsCompat.Type.SystemBars()).Top;
                    var navigationBarHeight = insets.GetInsets(WindowInsetsCompat.Type.SystemBars()).Bottom;

                    var topPadding = Math.Min(statusBarHeight, 34); // 34px limite da barra de status
                    var bottomPadding = Math.Min(navigationBarHeight, 24); // 24px limite da navegação

                    Padding = new Thickness(0, topPadding, 0, bottomPadding);

                    return insets;
                }));
            }
        }
        catch (Exception ex)
        {
            AnalyticsService.Instance.TrackException(ex);
        }
    }
    #endregion Android 16+
}
