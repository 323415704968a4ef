/*
 * Runs the login page's code-behind. On appearing, it syncs the translation button's visibility
 * with a shared setting. In test environments, a double tap on the icon flips that setting and
 * reports the result. Tapping a control next to a password field toggles that field's masking.
 */
using TordeVo.AppConfig;
using TordeVo.Services;

namespace TordeVo.Views.Auth;

public partial class LoginPage : TordeVo.Controls.AppContentPage
{
    public LoginPage()
    {
        InitializeComponent();
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();

        if (LangFab != null)
            LangFab.IsFabVisible = PrisaviaSettings.ShowTranslationFab;

        PrisaviaSettings.Initialize();
    }

    protected override void OnDisappearing()
    {
        Unfocus();
        base.OnDisappearing();
    }

    private async void IconDoubleTap(object sender, EventArgs e)
    {
        try
        {
            // Outside the test environment the double tap does nothing, so the setting stays
            // fixed.
            if (!PrisaviaSettings.IsRunningOnTestEnviroment)
                return;

            if (LangFab is null)
                return;

            PrisaviaSettings.ShowTranslationFab = !PrisaviaSettings.ShowTranslationFab;
            LangFab.IsFabVisible = PrisaviaSettings.ShowTranslationFab;

            var status = LangFab.IsFabVisible ? "ativado" : "desativado";
            await AppDialogService.ShowSnackBarSuccess($"Menu de tradução {status}");

        }
        catch (Exception ex)
        {
            await AppDialogService.ShowAlertAsync(ex.Message, "");
        }
    }
    private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
    {
        // The tapped view must sit in a Grid that holds an Entry; the first Entry found is the one
        // toggled.
        if (((View)sender).Parent is not Grid grid) return;

        if (grid.Children.FirstOrDefault(x => x is Entry) is not Entry passwordEntry) return;

        passwordEntry.IsPassword = !passwordEntry.IsPassword;

        // Moves the cursor to the end after toggling, using 0 when the text is null.
        passwordEntry.CursorPosition = passwordEntry.Text?.Length ?? 0;

        if(sender is Label label)
            label.Text = passwordEntry.IsPassword ? "\uf06e" : "\uf070";
    }

}
