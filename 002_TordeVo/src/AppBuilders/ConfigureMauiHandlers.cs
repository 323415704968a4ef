/*
 * Maps two custom entry controls to their Android handlers and registers the Android side of the
 * entry border effect.
 */
using TordeVo.Controls;
using TordeVo.Effects;
using TordeVo.Handlers.Android;

namespace TordeVo.AppBuilders;

public static class ConfigureMauiHandlers
{
    public static MauiAppBuilder PrisaviaHandlers(this MauiAppBuilder mauiAppBuilder)
    {
        mauiAppBuilder.ConfigureMauiHandlers(handlers =>
        {
            // Each control type is mapped to its own handler, so a new custom control needs its
            // own mapping line here.
            handlers.AddHandler(typeof(TransparentEntry), typeof(TransparentEntryHandler));
            handlers.AddHandler(typeof(AppEntry), typeof(AppEntryHandler));
        });
        // The entry border's Android side, which its RoutingEffect resolves to.
        mauiAppBuilder.ConfigureEffects(effects => effects.Add<EntryBorderEffect, EntryBorderEffectPlatform>());
        
        return mauiAppBuilder;
    }
}
