/*
 * Applies the map handler customizations by delegating to MapHandlerModifier.
 */
namespace TordeVo.AppBuilders;

public static class ConfigureMapHandler
{
    public static void ApplyPlatformCustomizations()
    {
        MapHandlerModifier.CustomizeMap();
    }
}
