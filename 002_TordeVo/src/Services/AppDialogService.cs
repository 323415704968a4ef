/*
 * Shows the app's modal popups, toasts and snackbars through static methods. Alert, error, success
 * and confirmation calls build a popup and push it on the MopupService stack unless one of the
 * same type is already there. They then await its PopupClosedTask and pass a LinkClick result's
 * link to LinkProcessor. The three alert kinds differ only in line color and all go through
 * InternalAlertAsync, which first requires a window with a handler. Toasts and snackbars are
 * colored wrappers over CommunityToolkit's Toast and Snackbar, and the static _isAlertVisible flag
 * is used only by ShowErrorAsync calls.
 */
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using TordeVo.AppConfig;
using TordeVo.Controls;
using TordeVo.Helpers;
using Mopups.Services;
using Serilog;
using Snackbar = CommunityToolkit.Maui.Alerts.Snackbar;
using DevicePlatform = TordeVo.Helpers.DevicePlatform;
using Font = Microsoft.Maui.Font;

// ReSharper disable once CheckNamespace

namespace TordeVo.Services;

public class AppDialogService
{
    /// <summary>
    /// Set while a ShowErrorAsync call is awaiting its dialog, so a second error that arrives
    /// meanwhile returns No instead of waiting its turn; the finally block clears it even if the
    /// dialog throws.
    /// </summary>
    private static bool _isAlertVisible;

    /// <summary>
    /// The returned task completes after the popup closes, not when it opens, and callBack then
    /// receives the close result. Nothing is shown, and callBack is not called, when a
    /// WebViewDialog is already on the popup stack or the first window has no handler.
    /// </summary>
    public static async Task ShowWebView(string urlOrHtml, string title,
        string acceptText = "Ok", bool enableOkCommandWhenScrollToEnd = false, Action<PopupResult> callBack = null)
    {
        var webViewPopup = new WebViewDialog(urlOrHtml, title, acceptText, enableOkCommandWhenScrollToEnd);

        if (MopupService.Instance.PopupStack.Any(p => p is WebViewDialog))
            return;

        // The handler check and the push both run on the main thread.
        await MainThread.InvokeOnMainThreadAsync(async () =>
        {
            if (Application.Current?.Windows?.FirstOrDefault()?.Handler == null)
            {
                Log.Warning("Tentativa de abrir WebViewDialog com app em background ou sem janela visível.");
                return;
            }

            // The second argument asks Mopups to animate the push.
            await MopupService.Instance.PushAsync(webViewPopup, true);
            var result = await webViewPopup.PopupClosedTask;
            callBack?.Invoke(result);
        });
    }

    public static async Task<PopupCloseArgs> ShowAlertAsync(string message, string title = "")
    {
        return await InternalAlertAsync(message, title, PrisaviaSettings.AppColors.Color4);
    }

    /// <summary>
    /// While an earlier error dialog from this method is still open, returns No without showing
    /// anything.
    /// </summary>
    public static async Task<PopupCloseArgs> ShowErrorAsync(string message, string title = "")
    {
        if (_isAlertVisible)
            return new PopupCloseArgs { Result = PopupResult.No };

        _isAlertVisible = true;
        try
        {
            return await InternalAlertAsync(message, title, PrisaviaSettings.AppColors.PrisaviaRed);
        }
        finally
        {
            _isAlertVisible = false;
        }
    }

    public static async Task<PopupCloseArgs> ShowSuccessAsync(string message, string title = "")
    {
        return await InternalAlertAsync(message, title, PrisaviaSettings.AppColors.PrisaviaGreen);
    }

    /// <summary>
    /// True only when the application has at least one window and the first one has a handler
    /// attached; the warnings logged by callers treat a missing handler as the app being in the
    /// background or having no visible window.
    /// </summary>
    private static bool IsWindowReady()
    {
        return Application.Current?.Windows?.Any() == true &&
               Application.Current.Windows.FirstOrDefault()?.Handler != null;
    }

    /// <summary>
    /// Shared body of the three alert methods, where lineColor is the only difference between them.
    /// Every early exit returns No, so a caller cannot tell a refused popup from one the user
    /// closed with No.
    /// </summary>
    private static async Task<PopupCloseArgs> InternalAlertAsync(string message, string title, Color lineColor)
    {
        Log.Debug($"InternalAlertAsync Message: {message}");

        if (!IsWindowReady())
        {
            Log.Warning("Tentativa de abrir popup sem janela pronta.");
            return new PopupCloseArgs { Result = PopupResult.No };
        }

        var alertDialog = new AlertDialog(message, title, lineColor);

        if (Application.Current?.Windows.FirstOrDefault()?.Handler == null)
        {
            Log.Warning("Tentativa de abrir AlertDialog com app em background.");
            return new PopupCloseArgs { Result = PopupResult.No };
        }

        // Only one AlertDialog at a time: a second request while one is open is dropped, not
        // queued.
        if (MopupService.Instance.PopupStack.Any(p => p is AlertDialog))
        {
            Log.Warning("Tentativa de abrir AlertDialog com um já aberto.");
            return new PopupCloseArgs { Result = PopupResult.No };
        }

        await MopupService.Instance.PushAsync(alertDialog, true);
        var ret = await alertDialog.PopupClosedTask;

        // A link tapped inside the alert is published to LinkProcessor here, and the LinkClick
        // result is still returned to the caller.
        if (ret.Result == PopupResult.LinkClick)
            LinkProcessor.Publish(ret.Link);

        return ret;
    }

    /// <summary>
    /// Returns whatever result the ConfirmationDialog closes with, so the caller inspects Result to
    /// decide what happened.
    /// </summary>
    public static async Task<PopupCloseArgs> ConfirmAsync(string message, string title = "")
    {
        Log.Debug($"ConfirmAsync Message: {message}");
        var confirmPopup = new ConfirmationDialog(message, title);

        // If a ConfirmationDialog is already open, this one is not pushed and No is returned.
        if (MopupService.Instance.PopupStack.Any(p => p is ConfirmationDialog))
            return new PopupCloseArgs { Result = PopupResult.No };

        await MopupService.Instance.PushAsync(confirmPopup, true);

        var ret = await confirmPopup.PopupClosedTask;

        if (ret.Result == PopupResult.LinkClick)
            LinkProcessor.Publish(ret.Link);

        // On iOS only, this waits 100 ms after the popup closes before returning. The description
        // passed says toasts misbehave without this pause, so removing it can affect a toast shown
        // right after a confirmation.
        await WorkaroundRunner.ExecuteAsync(DevicePlatform.Ios,
            () => Task.Delay(100), "Se não esperar temos problemas com toasts");
        return ret;
    }

    /// <summary>
    /// Same flow as ConfirmAsync, but with a ConfirmationDragDialog that also receives
    /// confirmationType and cancelActionText.
    /// </summary>
    public static async Task<PopupCloseArgs> ConfirmDragAsync(string message, string title,
        ConfirmationType confirmationType, string cancelActionText)
    {
        Log.Debug($"ConfirmDragAsync Message: {message}");
        var confirmPopup = new ConfirmationDragDialog(message, title, confirmationType, cancelActionText);

        // If a ConfirmationDragDialog is already open, this one is not pushed and No is returned.
        if (MopupService.Instance.PopupStack.Any(p => p is ConfirmationDragDialog))
            return new PopupCloseArgs { Result = PopupResult.No };

        await MopupService.Instance.PushAsync(confirmPopup, true);

        var ret = await confirmPopup.PopupClosedTask;

        if (ret.Result == PopupResult.LinkClick)
            LinkProcessor.Publish(ret.Link);

        await WorkaroundRunner.ExecuteAsync(DevicePlatform.Ios,
            () => Task.Delay(100), "Se não esperar temos problemas com toasts");
        return ret;
    }

    /// <summary>
    /// ShowToast and ShowToastAsync pass the same colors and behave the same.
    /// </summary>
    public static Task ShowToast(string message, int timeoutSeconds = 3)
    {
        return InternalShowToastAsync(message, timeoutSeconds, PrisaviaSettings.AppColors.WindowBackgroundColor,
            PrisaviaSettings.AppColors.ForegroundColor);
    }

    public static Task ShowToastSuccess(string message, int timeoutSeconds = 3)
    {
        return InternalShowToastAsync(message, timeoutSeconds, PrisaviaSettings.AppColors.PrisaviaGreen,
            Colors.White);
    }

    public static Task ShowToastError(string message, int timeoutSeconds = 3)
    {
        return InternalShowToastAsync(message, timeoutSeconds, PrisaviaSettings.AppColors.PrisaviaRed,
            Colors.White);
    }

    public static Task ShowToastAsync(string message, int timeoutSeconds = 3)
    {
        return InternalShowToastAsync(message, timeoutSeconds, PrisaviaSettings.AppColors.WindowBackgroundColor,
            PrisaviaSettings.AppColors.ForegroundColor);
    }

    /// <summary>
    /// Builds the toast with ToastDuration.Long and text size 14 and returns the task from
    /// AppUtils.RunOnMainThreadIfNeededAsync that shows it.
    /// </summary>
    private static Task InternalShowToastAsync(string message, int timeoutSeconds, Color backgroundColor, Color foregroundColor)
    {
        Log.Debug($"InternalShowToastAsync: {message}");

        var cancellationTokenSource = new CancellationTokenSource();
        var toast = Toast.Make(message, CommunityToolkit.Maui.Core.ToastDuration.Long, 14);

        return AppUtils.RunOnMainThreadIfNeededAsync(() => toast.Show(cancellationTokenSource.Token));
    }

    public static Task ShowSnackBar(string message, string actionText, Action action, bool isFixed = false)
    {
        return InternalShowSnackBar(message, PrisaviaSettings.AppColors.WindowBackgroundColor,
            PrisaviaSettings.AppColors.ForegroundColor, actionText,
            action, isFixed);
    }

    /// <summary>
    /// The message-only overloads pass an empty action text and a null action, so no action
    /// callback is attached.
    /// </summary>
    public static Task ShowSnackBar(string message)
    {
        return ShowSnackBar(message, "", null);
    }

    public static Task ShowSnackBarSuccess(string message, string actionText, Action action, bool isFixed = false)
    {
        return InternalShowSnackBar(message, PrisaviaSettings.AppColors.PrisaviaGreen, Colors.GhostWhite,
            actionText, action, isFixed);
    }

    public static Task ShowSnackBarSuccess(string message)
    {
        return ShowSnackBarSuccess(message, "", null);
    }

    public static Task ShowSnackBarError(string message, bool isFixed = false)
    {
        return ShowSnackBarError(message, "", null, isFixed);
    }

    public static Task ShowSnackBarError(string message, string actionText, Action action, bool isFixed = false)
    {
        return InternalShowSnackBar(message, PrisaviaSettings.AppColors.PrisaviaRed, Colors.White, actionText,
            action, isFixed);
    }

    /// <summary>
    /// The action button text uses the same color as the message text.
    /// </summary>
    public static async Task InternalShowSnackBar(string message, Color backgroundColor, Color foregroundColor,
        string actionButtonText = "OK", Action action = null, bool isFixed = false)
    {
        var snackbarOptions = new SnackbarOptions
        {
            Font = Font.Default,
            ActionButtonFont = Font.Default,
            ActionButtonTextColor = foregroundColor,
            TextColor = foregroundColor,
            BackgroundColor = backgroundColor,
            CornerRadius = new CornerRadius(4),
            CharacterSpacing = 0,
        };

        // isFixed keeps the snackbar up for 40 seconds instead of 5, but it still closes on its
        // own.
        var duration = isFixed ? TimeSpan.FromSeconds(40) : TimeSpan.FromSeconds(5);
        await Snackbar.Make(message, action, actionButtonText, duration, snackbarOptions)
            .Show();
    }

    /// <summary>
    /// The toast task is not awaited, so Debug returns before the toast is shown; 5 is passed as
    /// the timeout.
    /// </summary>
    public static void Debug(string message)
    {
        ShowToastAsync(message, (int)TimeSpan.FromSeconds(5).TotalSeconds);
    }
}
