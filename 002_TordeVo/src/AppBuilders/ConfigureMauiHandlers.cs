using TordeVo.Controls;
using TordeVo.Handlers.Android;

namespace TordeVo.AppBuilders;

public static class ConfigureMauiHandlers
{
    public static MauiAppBuilder PrisaviaHandlers(this MauiAppBuilder mauiAppBuilder)
    {
        mauiAppBuilder.ConfigureMauiHandlers(handlers =>
        {
            // Maps each custom control to its Android handler; without it the control falls back
            // to the handler of its base type.
            handlers.AddHandler(typeof(TransparentEntry), typeof(TransparentEntryHandler));
            handlers.AddHandler(typeof(AppEntry), typeof(AppEntryHandler));
        });
        
        return mauiAppBuilder;
    }
}
