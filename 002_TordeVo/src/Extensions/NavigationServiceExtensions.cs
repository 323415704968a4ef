/*
 * Wrappers around Prism navigation that first make sure the main thread has had a turn and then
 * navigate. Afterwards they pass the result through ProcessNavigationError, which logs failures
 * and returns the result unchanged. NavigateToRootAsync and the first two NavigateExAsync
 * overloads also log and track the destination. The tuple overload of NavigateExAsync tracks and
 * rethrows exceptions instead, and GoBackExAsync builds a NavigationParameters from its tuples
 * before going back.
 */
using Prism.Navigation;
using System.Runtime.CompilerServices;
using TordeVo.Services;
using AppUtils = TordeVo.AppConfig.AppUtils;

namespace TordeVo.Extensions;

public static class NavigationServiceExtensions
{
    public static async Task<INavigationResult> NavigateToRootAsync(this INavigationService navigationService,
        string pageName, params (string, object)[] parameters)
    {
        NavigationLog(pageName);
        if (!MainThread.IsMainThread)
        {
            // Waits until the main thread has run an empty action before navigation starts.
            await MainThread.InvokeOnMainThreadAsync(() => { });
        }

        var navigationResult = await navigationService
            .NavigateAsync($"/{pageName}", parameters);
        return ProcessNavigationError(navigationResult, pageName);
    }

    public static async Task<INavigationResult> NavigateExAsync(this INavigationService navigationService,
        string pageName, bool animated)
    {
        NavigationLog(pageName);
        if (!MainThread.IsMainThread)
        {
            await MainThread.InvokeOnMainThreadAsync(() => { });
        }

        var navigationResult = await navigationService
            .NavigateAsync(pageName);
        return ProcessNavigationError(navigationResult, pageName);
    }

    public static async Task<INavigationResult> NavigateExAsync(this INavigationService navigationService,
        string pageName, INavigationParameters parameters)
    {
        NavigationLog(pageName);
        if (!MainThread.IsMainThread)
        {
            await MainThread.InvokeOnMainThreadAsync(() => { });
        }

        var navigationResult = await navigationService
            .NavigateAsync(pageName, parameters);
        return ProcessNavigationError(navigationResult, pageName);
    }

    public static async Task<INavigationResult> NavigateExAsync(this INavigationService navigationService,
        string pageName, params (string, object)[] parameters)
    {
        try
        {
            if (!MainThread.IsMainThread)
            {
                await MainThread.InvokeOnMainThreadAsync(() => { });
            }

            var navigationResult = await navigationService
                .NavigateAsync(pageName, parameters);
            return ProcessNavigationError(navigationResult, pageName);
        }
        catch (Exception e)
        {
            AnalyticsService.Instance.TrackException(e);
            // Rethrowing keeps the original stack trace, so callers still see the failure after it
            // has been tracked.
            throw;
        }
    }

    public static async Task<INavigationResult> GoBackExAsync(this INavigationService navigationService,
        string currentPage,
        params (string, object)[] parameters)
    {
        var p = new NavigationParameters();
        foreach (var tuple in parameters)
        {
            // Add is called once per tuple, in the order given.
            p.Add(tuple.Item1, tuple.Item2);
        }

        if (!MainThread.IsMainThread)
        {
            await MainThread.InvokeOnMainThreadAsync(() => { });
        }

        var navigationResult = await navigationService
            .GoBackAsync(p);
        // The current page name is used only as the destination argument for the error handler.
        return ProcessNavigationError(navigationResult, currentPage);
    }

    private static void NavigationLog(string destiny)
    {
        AppUtils.LogApp("Navigation", destiny);
        AnalyticsService.Instance.TrackEvent("Navigation", "Destiny", destiny);
    }

    private static INavigationResult ProcessNavigationError(INavigationResult navigationResult, string destinyPage,
        [CallerMemberName] string callerMemberName = "",
        [CallerFilePath] string callerFilePath = "",
        [CallerLineNumber] int callerLineNumber = 0)
    {
        // A failed result with no exception is logged with a fixed fallback message; successful
        // results are not logged.
        if (!navigationResult.Success)
        {
            AppUtils.LogApp("NavigationError", navigationResult.Exception?.Message ?? "Erro desconhecido");
        }

        return navigationResult;
    }
}
