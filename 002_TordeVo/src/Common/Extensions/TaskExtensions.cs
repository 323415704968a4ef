/*
 * Starts a task without making the caller await it, while still catching its failure so the
 * exception is not left unobserved. Each variant awaits the task inside its own try/catch. They
 * differ only in where the exception goes: analytics, ex.Handle, or a caller callback.
 */
using TordeVo.Extensions;
using TordeVo.Services;
using System;
using System.Threading.Tasks;

namespace TordeVo.Common.Extensions;

public static class TaskExtensions
{
    public static async Task FireAndForget(this Task task, bool dontShowException = false)
    {
        try
        {
            await task.ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            if (dontShowException)
            {
                AnalyticsService.Instance.TrackException(ex);

                return;
            }

            ex.Handle();
        }
    }

    /// <summary>
    /// This is async void, so the caller gets nothing to await. With no ConfigureAwait(false), the
    /// callback runs on the captured context. With no callback, the exception is swallowed.
    /// </summary>
    public static async void FireAndForgetSafeAsync(this Task task, Action<Exception> onException = null)
    {
        try
        {
            await task;
        }
        catch (Exception ex)
        {
            onException?.Invoke(ex);
        }
    }

    public static async Task FireAndForgetWithMessage(this Task task, string msg)
    {
        try
        {
            await task.ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            AnalyticsService.Instance.TrackException(ex, ("Message", msg));
        }
    }

    public static void Forget(this Task task)
    {
        // A task that already finished is skipped unless it faulted, so a cancelled task is never
        // tracked. The call resolves to the local function below, not to the extension overload
        // above.
        if (!task.IsCompleted || task.IsFaulted)
            FireAndForget(task);

        #region [ FireAndForget ]

        async Task FireAndForget(Task task)
        {
            try
            {
                await task.ConfigureAwait(false);
            }
            catch (Exception exc)
            {
                AnalyticsService.Instance.TrackException(exc);
            }
        }
        #endregion [ FireAndForget ]
    }
}
