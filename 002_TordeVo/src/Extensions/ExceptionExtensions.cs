/*
 * Reports an exception to analytics and shows the user an error dialog on the main thread. It uses
 * a default message when none is given, adds the full exception text in the test environment or
 * only its Message elsewhere, and does nothing for a null exception. Being async void, callers
 * cannot await it, and any failure inside is swallowed.
 */
using System.Runtime.CompilerServices;
using TordeVo.AppConfig;
using TordeVo.Services;

namespace TordeVo.Extensions;

public static class ExceptionExtensions
{
    public static async void Handle(this Exception? ex,
        string? message = null,
        [CallerMemberName] string? callerMemberName = "",
        [CallerFilePath] string? callerFilePath = "",
        [CallerLineNumber] int callerLineNumber = 0,
        params (string key, string value)[] parameters)
    {
        try
        {
            var msg = string.IsNullOrWhiteSpace(message) ? "Ocorreu um erro, tente novamente em alguns instantes." : message!;
            if (ex != null)
            {
                if (PrisaviaSettings.IsRunningOnTestEnviroment)
                {
                    msg += $"\n\nException: {ex}";
                }
                else
                {
                    msg += $"\n{ex.Message}";
                }

                AnalyticsService.Instance.TrackException(ex, parameters, callerMemberName, callerFilePath,
                    callerLineNumber);
                await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    await AppDialogService.ShowErrorAsync(msg, "");
                });
            }
        }
        catch (Exception)
        {
            // ignored
        }
    }
}
