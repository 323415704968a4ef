using TordeVo.AppConfig;

namespace TordeVo.Helpers;

public static class WorkaroundRunner
{
    /// <summary>
    /// Executes platform workaround actions.  Use XML DOC to specify platforms
    /// guidance "If (Platf...)"
    /// </summary>
    /// <param name="forPlatform"></param>
    /// <param name="action"></param>
    public static void Execute(DevicePlatform forPlatform, Action action, string? reason = null)
    {
        // DevicePlatform is used as flags, so one call can cover several platforms. The reason
        // argument is only there for the caller and is never read.
        if (forPlatform.HasFlag(PrisaviaSettings.Platform.Current))
            action();
    }

    public static async Task ExecuteAsync(DevicePlatform forPlatform, Func<Task> action, string? reason = null)
    {
        if (forPlatform.HasFlag(PrisaviaSettings.Platform.Current))
            await action();
    }
}
