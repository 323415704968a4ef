using TordeVo.AppConfig;

namespace TordeVo;

public partial class App : Application
{
    public App()
    {
        InitializeComponent();

        // The environment picked last time (the language switch can change it) sets the backend
        // URLs before any API client is created.
        PrisaviaSettings.SetEnviroment(PrisaviaSettings.LastEnvironment == "PRODUCTION");
    }

    /// <summary>
    /// Links reach the app here (see ConfigureMauiBuilder). The start after login reads the stored
    /// link; a session already open processes it at once.
    /// </summary>
    protected override void OnAppLinkRequestReceived(Uri uri)
    {
        base.OnAppLinkRequestReceived(uri);

        PrisaviaSettings.DeepLink.FullLink = uri;

        if (PrisaviaSettings.Auth.IsTokenValid && Windows.Count > 0)
            _ = AppUtils.ProcessDeepLink(null, false);
    }
}
