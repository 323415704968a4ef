#if ANDROID
using AndroidX.Core.View;
using Android.Views;
#endif

namespace TordeVo.Views.Home;

public partial class HomePage : ContentPage
{
    public HomePage()
    {
        InitializeComponent();
    }

#if ANDROID
    private void OnPageLoaded(object? sender, EventArgs e)
    {
        if (Handler?.PlatformView is Android.Views.View androidView)
        {
                                                                                                                                                        ViewCompat.SetOnApplyWindowInsetsListener(androidView, new OnApplyWindowInsetsListener(
                (v, insets) =>
                {
                    var systemBarsInsets = insets.GetInsets(WindowInsetsCompat.Type.SystemBars());

                    var topInset = systemBarsInsets.Top;
                    var bottomInset = systemBarsInsets.Bottom;
                
                    const int maxTopPaddingDp = 40;  // Valor máximo de afastamento do topo
                    const int maxBottomPaddingDp = 24; // Valor máximo de afastamento da barra inferior

                    var topPadding = Math.Min(topInset, maxTopPaddingDp);
                    var bottomPadding = Math.Min(bottomInset, maxBottomPaddingDp);

                    MainGrid.Padding = new Thickness(0, topPadding, 0, bottomPadding);
                    return insets;
                }
            ));
        }
    }
#endif
}
