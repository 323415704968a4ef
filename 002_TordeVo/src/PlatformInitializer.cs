/*
 * Registers the Android push notification check for IPushNotificationCheck in the Prism container
 * as a transient registration, resolved anew each time.
 */
using TordeVo.Implementations;
using TordeVo.Interfaces;
using Prism.Ioc;

namespace TordeVo;

public static class PlatformInitializer
{
    public static void RegisterTypes(IContainerRegistry containerRegistry)
    {
        containerRegistry.Register<IPushNotificationCheck, PushNotificationCheck>();
    }

}
