/*
 * Extension on the MAUI app builder that returns it unchanged, keeping calls chainable.
 */
using Microsoft.Maui.Hosting;

namespace TordeVo.AppBuilders;

public static class ConfigureDebugLogging
{
    public static MauiAppBuilder PrisaviaDebugLogging(this MauiAppBuilder builder)
    {
        return builder;
    }
}
