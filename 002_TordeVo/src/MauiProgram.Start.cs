/*
 * Starts third-party libraries and the map handler's platform customizations before the MAUI app
 * is built.
 */
using TordeVo.AppBuilders;

namespace TordeVo;

public static partial class MauiProgram
{
    public static MauiApp CreateMauiApp()
    {
        ConfigureThirdPartyLibs.Initialize();
        ConfigureMapHandler.ApplyPlatformCustomizations();

        return Build();
    }
}
