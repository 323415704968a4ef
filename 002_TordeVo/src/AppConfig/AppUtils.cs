/*
 * Static helpers shared across the app: they run work on the MAUI main thread, give shortcuts to
 * the Prism event aggregator, handle login and start navigation, and route deep links. After a
 * valid session, GoToStart restarts the chat manager and calls ProcessDeepLink. If no link
 * navigates, it resets to HomePage and runs the first-convocation check. ProcessDeepLink first
 * calls SetCampaign, so a /c/ link is registered and marked IsProcessingCampaign before the link's
 * first two path segments pick a route. Shared state lives in the PrisaviaSettings.DeepLink flags,
 * the login semaphore, CurrentNavigationService and the shared ChatManagerInstance.
 */
using DryIoc;
using TordeVo.Common;
using TordeVo.Common.Extensions;
using TordeVo.Extensions;
using TordeVo.Services;
using Microsoft.Maui.ApplicationModel;
using Prism.Events;
using Prism.Navigation;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace TordeVo.AppConfig;

public static class AppUtils
{
    #region Var

    private static Lazy<System.Diagnostics.Stopwatch> sw = new();
    /// <summary>
    /// One slot, taken with WaitAsync(0) in GoToLogin, so a second login navigation that starts
    /// while one is running is dropped instead of queued.
    /// </summary>
    private static readonly SemaphoreSlim NavigateToLoginSemaphore = new SemaphoreSlim(1, 1);

    public const string MonitorUserName = "monitor@monitor.example";
    /// <summary>
    /// Second choice of navigation service in ProcessDeepLink, used when the caller passes null and
    /// before resolving one from the container.
    /// </summary>
    public static INavigationService CurrentNavigationService;

    #endregion

    #region Utils Monitoramento

    public static void StartMeasureTime()
    {
    }
    #endregion

    #region Notificação Push

    public static string AppActionId { get; set; }
    /// <summary>
    /// A null, empty or whitespace-only id counts as no pending action.
    /// </summary>
    public static bool HasAppAction => !string.IsNullOrWhiteSpace(AppActionId);

    #endregion

    public static IPlatformRunnerService PlatformRunner { get; set; }

    public static void SendTelegramIfUserName(string message,
            string username = MonitorUserName,
            [CallerMemberName] string callerMemberName = "",
            [CallerFilePath] string callerFilePath = "",
            [CallerLineNumber] int callerLineNumber = 0)
    {
    }

    public static void SendTelegramEx(string message,
           [CallerMemberName] string callerMemberName = "",
           [CallerFilePath] string callerFilePath = "",
           [CallerLineNumber] int callerLineNumber = 0)
    {
    }

    /// <summary>
    /// On the main thread the action is awaited in place. Elsewhere InvokeOnMainThreadAsync runs it
    /// there, and the returned task carries its result or exception back to the caller.
    /// </summary>
    public static async Task<T> RunOnMainThreadIfNeededAsync<T>(Func<Task<T>> action)
    {
        if(MainThread.IsMainThread)
        {
            return await action();
        }
        else
        {
            return await MainThread.InvokeOnMainThreadAsync<T>(action);
        }
    }

    public static async Task RunOnMainThreadIfNeededAsync(Func<Task> action)
    {
        if (MainThread.IsMainThread)
        {
            await action();
        }
        else
        {
            await MainThread.InvokeOnMainThreadAsync(action);
        }
    }

    /// <summary>
    /// Still returns a Task, so a caller off the main thread can await the moment the dispatched
    /// action has finished.
    /// </summary>
    public static async Task RunOnMainThreadIfNeededAsync(Action action)
    {
        if (MainThread.IsMainThread)
        {
            action();
        }
        else
        {
            await MainThread.InvokeOnMainThreadAsync(action);
        }
    }

    /// <summary>
    /// Fire-and-forget: off the main thread the action is only queued with BeginInvokeOnMainThread.
    /// The method returns before it runs, and nothing is handed back to report its outcome.
    /// </summary>
    public static void RunOnMainThreadIfNeeded(Action action)
    {
        if (MainThread.IsMainThread)
        {
            action();
            return;
        }
        else
        {
            MainThread.BeginInvokeOnMainThread(action);
        }
    }

    #region EventAggregator

    /// <summary>
    /// Prism's aggregator keeps one event object per type, so every publisher and subscriber going
    /// through these helpers meets on the same instance.
    /// </summary>
    public static TEvent GetPubSubEvent<TEvent>() where TEvent : PubSubEvent, new()
        => PrisaviaSettings.Instances.EventAggregator.GetEvent<TEvent>();

    public static TEvent GetPubSubEvent<TEvent, TPayload>() where TEvent : PubSubEvent<TPayload>, new()
        => PrisaviaSettings.Instances.EventAggregator.GetEvent<TEvent>();

    public static void PublishEvent<TEvent>() where TEvent : PubSubEvent, new()
        => GetPubSubEvent<TEvent>().Publish();

    public static void PublishEvent<TEvent, TPayload>(TPayload payload) where TEvent : PubSubEvent<TPayload>, new()
        => GetPubSubEvent<TEvent, TPayload>().Publish(payload);

    /// <summary>
    /// The returned token is what a caller needs later to unsubscribe from the event.
    /// </summary>
    public static SubscriptionToken SubscribeEvent<TEvent>(Action action) where TEvent : PubSubEvent, new()
        => GetPubSubEvent<TEvent>().Subscribe(action);

    public static SubscriptionToken SubscribeEvent<TEvent, TPayload>(Action<TPayload> action) where TEvent : PubSubEvent<TPayload>, new()
        => GetPubSubEvent<TEvent, TPayload>().Subscribe(action);

    #endregion

    public static RemoteLogger RemoteLogger { get; set; }

    public static void LogApp(string message, string details, [CallerMemberName] string callerMemberName = "", [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLineNumber = 0)
    {
    }
    public static void LogAppBreadcrumb([CallerMemberName] string callerMemberName = "", [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLineNumber = 0)
    {
       
    }

    /// <summary>
    /// Only the exception reaches Serilog, at Error level with the fixed text "AppUtils.LogApp";
    /// the caller-info arguments are not written.
    /// </summary>
    public static void LogApp(Exception exception, [CallerMemberName] string callerMemberName = "", [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLineNumber = 0)
    {
        Serilog.Log.Error(exception, $"{nameof(AppUtils)}.{nameof(LogApp)}");
    }

    #region Navigation

    public static async Task GoToFirstConvocationConfirmation(int firstConvocationId)
    {
        // Goes to the root and then to NavigationPage/ConvocationConfirmationPage, passing the id
        // under the key "ConvocationId".
        await Resolver.Resolve<INavigationService>(PrisaviaSettings.Instances.Container).NavigateToRootAsync($"NavigationPage/ConvocationConfirmationPage", ("ConvocationId", firstConvocationId));
    }




    /// <summary>
    /// Returns the type name of the main page, or of the top page when the main page is a
    /// NavigationPage. Only that one wrapper is opened. For example, a NavigationPage showing
    /// HomePage gives "HomePage", and no main page gives "". Callers compare the result with
    /// "HomePage", "LoginPage" and "ConvocationConfirmationPage".
    /// </summary>
    public static string GetCurrentPageName()
    {
        Microsoft.Maui.Controls.Page page = Microsoft.Maui.Controls.Application.Current.MainPage;
        if (page is Microsoft.Maui.Controls.NavigationPage nav)
        {
            page = nav.CurrentPage;
        }
        return page?.GetType().Name ?? "";
    }

    public static async Task GoToLogin(INavigationService navigationService, bool doNotAutoLogin = false)
    {
        // Already on the login page, so a second login page is not pushed.
        if (GetCurrentPageName() == "LoginPage")
        {
            return;
        }

        try
        {
            // A zero timeout returns false at once if another call holds the slot, and this call
            // then does nothing.
            if (await NavigateToLoginSemaphore.WaitAsync(0))
            {
                try
                {
                    // The absolute URI rebuilds the stack with the login page. The flag is passed
                    // under the key "DoNotAutoStart", and a null service falls back to the
                    // container's.
                    await (navigationService ?? Resolver.Resolve<INavigationService>(PrisaviaSettings.Instances.Container)).NavigateExAsync($"/NavigationPage/LoginPage", ("DoNotAutoStart", doNotAutoLogin));
                }
                finally
                {
                    // Released in finally, so a navigation that throws does not block every later
                    // login navigation.
                    NavigateToLoginSemaphore.Release();
                }
            }
        }
        catch (Exception ex)
        {
            // Errors are only tracked. The caller's await completes normally even if no navigation
            // happened.
            AnalyticsService.Instance.TrackException(ex);
        }
    }

    public static async Task GoToStart(INavigationService navigationService)
    {
        try
        {
            if (PrisaviaSettings.Auth.IsTokenValid)
            {
                // The session's user is known now: the chat starts over for that user.
                await StartChatService(true);
                // True means a deep link has already navigated, so returning here keeps HomePage
                // from replacing that page.
                if (await ProcessDeepLink(navigationService, true).ConfigureAwait(true))
                {
                    return;
                }
            }

            // Reached without a valid token as well, and when no deep link took over.
            await navigationService.NavigateExAsync("/NavigationPage/HomePage");
            // Once the start is shown, an unverified goalkeeper is taken on to answer his first convocation.
            FirstConvocationCheck.GoToConfirmationPageIfNeeded();
        }
        catch (Exception ex)
        {
            AnalyticsService.Instance.TrackException(ex);
        }
    }

    /// <summary>
    /// The steps after a log-in, a sign-up's first one included: the push token, the remote
    /// settings and the campaign the app was opened from (GoToStart then starts the chat service for
    /// the user and checks the goalkeeper's first convocation).
    /// </summary>
    public static async Task AfterLogin(TordeVo.Services.ApiConnection.Interfaces.IApiServices apiServices, TordeVo.Services.Interfaces.IPushTokenService pushTokenService)
    {
        // Pushes are shown only with the phone's permission: MainActivity asks for it if missing.
        PrisaviaSettings.PushNotification.RequestPermissionIfNeeded?.Invoke();
        // The push token, then the remote configurations, then the campaign, each awaited in turn,
        // so a failing step that throws stops the later ones.
        await pushTokenService.TryRegisterPushTokenAsync();
        await AppConfigurations.LoadConfigurations(apiServices);
        await SetCampaign(apiServices);
    }

    /// <summary>
    /// Registers the campaign of a pending /c/&lt;campaign&gt; link once, and marks it with
    /// IsProcessingCampaign so ProcessDeepLink can later drop it.
    /// </summary>
    public static async Task SetCampaign(TordeVo.Services.ApiConnection.Interfaces.IApiServices apiServices)
    {
        try
        {
            if (PrisaviaSettings.DeepLink.HasDeepLink)
            {
                // ProcessDeepLink calls this method on every run, so this flag is what keeps a
                // link from being registered twice.
                if (!PrisaviaSettings.DeepLink.IsProcessingCampaign)
                {
                    var uri = PrisaviaSettings.DeepLink.FullLink;

                    // Empty pieces are dropped, so "/c/summer/" becomes ["c", "summer"].
                    var segments = uri.LocalPath.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

                    //Campaings

                    // Campanhas => /c/link_campanha
                    if (segments is not null && segments.Length >= 2 && segments[0] == "c")
                    {
                        // Set before the API await, so a second call arriving during that await
                        // skips the link.
                        PrisaviaSettings.DeepLink.IsProcessingCampaign = true;
                        var campaign = segments[1];
                        var source = "";
                        if (uri.Query.HasValue())
                        {
                            var queryString = HttpUtility.ParseQueryString(uri.Query);
                            // Source is the "s" query value, or "-" when a query exists without
                            // "s". Example: "/c/summer?s=mail" gives "mail / link",
                            // "/c/summer?x=1" gives "- / link", and "/c/summer" gives " / link".
                            source = queryString.Get("s") ?? "-";
                        }
                        source += " / link";

                        if (campaign.HasValue() || source.HasValue())
                        {
                            var result = await apiServices.RegisterUtmAsync(source, campaign);
                            SendTelegramEx($"Campaign: {campaign} / Source: {source}");
                            // Returns without clearing the link, so ProcessDeepLink still sees it
                            // and routes it through its Campaign case.
                            return;
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            AnalyticsService.Instance.TrackException(ex);
        }
    }

    #endregion


    #region Log 
    /// <summary>
    /// With Conditional("DEBUG"), calls to this method, argument evaluation included, are left out
    /// of builds without the DEBUG symbol.
    /// </summary>
    [Conditional("DEBUG")]
    public static void Log(string message)
    {
        Serilog.Log.Debug($" ====== ----------------------*** --------- *** ------- [{nameof(TordeVo)}] {DateTime.Now:HH:mm:ss.fff}: {message}");
    }

    #endregion

    #region Deeplink

    /// <summary>
    /// Routes the stored link by its first path segment and returns true only when a page
    /// navigation was carried out. False lets GoToStart go on to HomePage.
    /// </summary>
    public static async Task<bool> ProcessDeepLink(INavigationService navigationService, bool alsoProcessPushNotificationOpened)
    {
        // Nothing stored, so there is nothing to route.
        if (!PrisaviaSettings.DeepLink.HasDeepLink)
        {
            return false;
        }

        // A campaign link is first registered for the user (SetCampaign marks it), so that its
        // processing below lets it go.
        await SetCampaign(Resolver.Resolve<TordeVo.Services.ApiConnection.Interfaces.IApiServices>(PrisaviaSettings.Instances.Container));

        // Set inside each handler before it navigates; while it stays set, the same link is not
        // dispatched again.
        if (!PrisaviaSettings.DeepLink.IsProcessing)
        {
            var uri = PrisaviaSettings.DeepLink.FullLink;

            var segments = uri.LocalPath.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            // A link needs both an action and a parameter. "/o/O" gives action "o" with no
            // matching case, so the default branch clears it. "/g" skips the switch and leaves the
            // link stored.
            if (segments.Length >= 2)
            {
                var action = segments[0];
                var parameter = segments[1];

                // Actions are compared with the DeepLinkAction constants exactly, case included.
                switch (action)
                {
                    //Velvobex
                    case DeepLinkAction.Velvobex:
                        {
                            // Leaves the switch with the link still stored, so the method ends up
                            // returning false.
                            break;
                        }

                    //Goalkeeper
                    case DeepLinkAction.Goalkeeper:
                        {
                            try
                            {
                                if (string.IsNullOrWhiteSpace(parameter))
                                {
                                    await AppDialogService.ShowToastError("Link inválido.", 3);
                                    return false;
                                }

                                // The caller's service comes first, then CurrentNavigationService,
                                // then a fresh one from the container.
                                var ns = navigationService ?? CurrentNavigationService ?? Resolver.Resolve<INavigationService>(PrisaviaSettings.Instances.Container);
                                var voucher = "";

                                if (uri.Query.HasValue())
                                {
                                    var queryString = HttpUtility.ParseQueryString(uri.Query);
                                    // Example: "/g/keeper1?v=123" opens the convocation for
                                    // nickname "keeper1" with voucher "123". Without "v" the
                                    // voucher is "".
                                    voucher = queryString.Get("v") ?? "";
                                }

                                var pageName = AppUtils.GetCurrentPageName();
                                var fromHome = pageName == "HomePage";
                                await RunOnMainThreadIfNeededAsync(async () =>
                                {
                                    PrisaviaSettings.DeepLink.IsProcessing = true;
                                    // From HomePage the page is pushed on top. Anywhere else the
                                    // stack is rebuilt as HomePage then ConvocationPage, so going
                                    // back lands on Home.
                                    var uri1 = fromHome ? "ConvocationPage" : "/NavigationPage/HomePage/ConvocationPage";
                                    await ns.NavigateExAsync(uri1, ("nickname", parameter), ("voucher", voucher));
                                });

                                // Cleared only after a successful navigation, so the next start
                                // does not replay the link.
                                PrisaviaSettings.DeepLink.Clear();
                                return true;
                            }
                            catch (Exception ex)
                            {
                                // The URI goes into the DeepLinkException for diagnosis. The link
                                // is kept, and the method goes on to the final check.
                                AnalyticsService.Instance.TrackException(new DeepLinkException($"DeepLink: {uri}", ex));
                            }
                            break;
                        }

                    //Voucher
                    case DeepLinkAction.Voucher:
                        {
                            try
                            {
                                if (string.IsNullOrWhiteSpace(parameter))
                                {
                                    await AppDialogService.ShowToastError("Link inválido.", 3);
                                    return false;
                                }

                                var ns = navigationService ?? CurrentNavigationService ?? Resolver.Resolve<INavigationService>(PrisaviaSettings.Instances.Container);
                                var pageName = AppUtils.GetCurrentPageName();
                                var fromHome = pageName == "HomePage";

                                await RunOnMainThreadIfNeededAsync(async () =>
                                {
                                    PrisaviaSettings.DeepLink.IsProcessing = true;

                                    AnalyticsService.Firebase?.LogEvent("prisavia_app_deeplink_open",
                                        ("deeplink_tipo", "Voucher"),
                                        ("deeplink_parametro", parameter));
                                    // Example: "/v/ABC" opens ConvocationPage with voucher "ABC".
                                    // The analytics event is logged before navigating.
                                    await ns.NavigateExAsync(fromHome ? "ConvocationPage" : "/NavigationPage/HomePage/ConvocationPage", ("voucher", parameter));
                                });

                                PrisaviaSettings.DeepLink.Clear();
                                return true;
                            }
                            catch (Exception ex)
                            {
                                AnalyticsService.Instance.TrackException(new DeepLinkException($"DeepLink: {uri}", ex));
                            }
                            break;
                        }

                    //Campaings

                    // Campanhas => /c/link_campanha
                    //OR Vouchers de Campanhas de Cadastro => /c/link_campanha?v=###&s=###
                    case DeepLinkAction.Campaign:
                        {
                            try
                            {
                                // Unlike the other cases, an empty parameter shows no error toast
                                // here.
                                if (string.IsNullOrWhiteSpace(parameter))
                                {
                                    return false;
                                }

                                // Set straight away rather than inside the main-thread block,
                                // since this case may not navigate.
                                PrisaviaSettings.DeepLink.IsProcessing = true;

                                var voucher = "";
                                var source = "";
                                if (uri.Query.HasValue())
                                {
                                    var queryString = HttpUtility.ParseQueryString(uri.Query);
                                    voucher = queryString.Get("v");
                                    source = queryString.Get("s") ?? "-";
                                }

                                // Only a voucher leads to a page. Example: "/c/summer?v=77&s=mail"
                                // opens ConvocationPage with voucher "77", while "/c/summer" only
                                // logs the event.
                                if (voucher.HasValue())
                                {
                                    var ns = navigationService ?? CurrentNavigationService ?? Resolver.Resolve<INavigationService>(PrisaviaSettings.Instances.Container);
                                    var pageName = AppUtils.GetCurrentPageName();
                                    var fromHome = pageName == "HomePage";

                                    await RunOnMainThreadIfNeededAsync(async () =>
                                    {
                                        await ns.NavigateExAsync(fromHome ? "ConvocationPage" : "/NavigationPage/HomePage/ConvocationPage", ("voucher", voucher));
                                        AnalyticsService.Firebase?.LogEvent("prisavia_app_deeplink_open",
                                        ("deeplink_tipo", "CampaignVoucher"),
                                        ("deeplink_parametro", parameter),
                                        ("source", source ?? "-"));
                                    });

                                    // Cleared only when SetCampaign has marked this link, which
                                    // happens in the SetCampaign call at the start of this method.
                                    if (PrisaviaSettings.DeepLink.IsProcessingCampaign)
                                    {
                                        PrisaviaSettings.DeepLink.Clear();
                                    }

                                    return true;
                                }

                                if (PrisaviaSettings.DeepLink.IsProcessingCampaign)
                                {
                                    PrisaviaSettings.DeepLink.Clear();
                                }
                                
                              
                                AnalyticsService.Firebase.LogEvent("prisavia_app_deeplink_open",
                                        ("deeplink_tipo", "Campaign"),
                                        ("deeplink_parametro", parameter),
                                        ("source", source ?? "-"));
                               
                                // A campaign with no voucher reports false, so GoToStart still
                                // goes on to HomePage.
                                return false;
                            }
                            catch (Exception ex)
                            {
                                AnalyticsService.Instance.TrackException(new DeepLinkException($"DeepLink: {uri}", ex));
                            }
                            break;
                        }

                    //VelvoBex Cupons
                    case DeepLinkAction.VelvobexCoupon:
                        {
                            try
                            {
                                if (string.IsNullOrWhiteSpace(parameter))
                                {
                                    await AppDialogService.ShowToastError("Link inválido.", 3);
                                    return false;
                                }

                                var ns = navigationService ?? CurrentNavigationService ?? Resolver.Resolve<INavigationService>(PrisaviaSettings.Instances.Container);
                                var pageName = AppUtils.GetCurrentPageName();
                                var fromHome = pageName == "HomePage";
                                var walletVoucherRequestPage = "WalletVoucherRequestPage";
                                await RunOnMainThreadIfNeededAsync(async () =>
                                {
                                    PrisaviaSettings.DeepLink.IsProcessing = true;
                                    // Example: "/fc/42" opens WalletVoucherRequestPage with CartId
                                    // "42", pushed from Home or under a rebuilt Home stack.
                                    var uri1 = fromHome ? walletVoucherRequestPage : $"/NavigationPage/HomePage/{walletVoucherRequestPage}";
                                    await ns.NavigateExAsync(uri1, ("CartId", parameter));
                                });

                                return true;
                            }
                            catch (Exception ex)
                            {
                                AnalyticsService.Instance.TrackException(new DeepLinkException($"DeepLink: {uri}", ex));
                            }
                            break;
                        }

                    //Navegar p Page
                    case DeepLinkAction.Page:
                        {
                            try
                            {
                                if (string.IsNullOrWhiteSpace(parameter))
                                {
                                    await AppDialogService.ShowToastError("Link inválido.", 3);
                                    return false;
                                }

                                var ns = navigationService ?? CurrentNavigationService ?? Resolver.Resolve<INavigationService>(PrisaviaSettings.Instances.Container);
                                var pageName = AppUtils.GetCurrentPageName();
                                var fromHome = pageName == "HomePage";

                                await RunOnMainThreadIfNeededAsync(async () =>
                                {
                                    PrisaviaSettings.DeepLink.IsProcessing = true;
                                    // The second segment is used as the route itself. Example:
                                    // "/page/ProfilePage" goes to "ProfilePage" from Home, or else
                                    // to "/NavigationPage/HomePage/ProfilePage". Later segments
                                    // are ignored.
                                    await ns.NavigateExAsync(fromHome ? parameter : $"/NavigationPage/HomePage/{parameter}");

                                    AnalyticsService.Firebase?.LogEvent("prisavia_app_deeplink_open",
                                        ("deeplink_tipo", "Page"),
                                        ("deeplink_parametro", parameter));

                                });

                                PrisaviaSettings.DeepLink.Clear();
                                return true;
                            }
                            catch (Exception ex)
                            {
                                AnalyticsService.Instance.TrackException(new DeepLinkException($"DeepLink: {uri}", ex));
                            }
                            break;
                        }

                    default:
                        {
                            // Unknown actions are cleared so they are not tried again on a later
                            // start.
                            PrisaviaSettings.DeepLink.Clear();
                            break;
                        }
                }
            }
        }

        // After a case that failed or left the switch, a link flagged both processing and campaign
        // is dropped. Other links stay stored.
        if (PrisaviaSettings.DeepLink.IsProcessing && PrisaviaSettings.DeepLink.IsProcessingCampaign)
        {
            PrisaviaSettings.DeepLink.Clear();
        }

        return false;
    }

    #endregion


    /// <summary>
    /// Builds the shared ChatManager when there is none or a restart is forced, replacing the
    /// stored one. It returns whatever instance is stored, which can be null if the first
    /// construction threw.
    /// </summary>
    public static async Task<ChatManager> StartChatService(bool forceRestart = false)
    {
        try
        {
            if (PrisaviaSettings.Instances.ChatManagerInstance == null || forceRestart)
            {
                PrisaviaSettings.Instances.ChatManagerInstance = new ChatManager(Resolver.Resolve<IEventAggregator>(PrisaviaSettings.Instances.Container), Resolver.Resolve<TordeVo.Services.ApiConnection.Interfaces.IApiServices>(PrisaviaSettings.Instances.Container));
            }
        }
        catch (Exception ex)
        {
            AnalyticsService.Instance.TrackException(ex);
        }
        return PrisaviaSettings.Instances.ChatManagerInstance;
    }

    #region Utils Update Profile 
    /// <summary>
    /// Fetches the profile and, only on success, stores it as the current user with
    /// SetCurrent(result, true). A failure leaves the stored user as it was and returns false.
    /// </summary>
    public static async Task<bool> ReloadUserProfile(bool showLoading = false)
    {
        var apiServices = Resolver.Resolve<TordeVo.Services.ApiConnection.Interfaces.IApiServices>(PrisaviaSettings.Instances.Container);
        var profile = await apiServices.GetProfileAsync();
        if (profile.Success)
        {
            PrisaviaSettings.User.SetCurrent(profile.Result, true);
        }
        return profile.Success;
    }
    #endregion

    internal static void LogDestructor([CallerMemberName] string callerMemberName = "", [CallerFilePath] string callerFilePath = "")
    {
        // The triple braces leave a Serilog template "AppUtils.Destructor: {callerMemberName} em
        // {callerFilePath}", which the two arguments then fill.
        Serilog.Log.Error($"{nameof(AppUtils)}.Destructor: {{{nameof(callerMemberName)}}} em {{{nameof(callerFilePath)}}}", callerMemberName, callerFilePath);

        if (PrisaviaSettings.IsDebugMode)
        {
            // The toast is not awaited, so this method returns before it is shown.
            AppDialogService.ShowToastAsync($"{nameof(AppUtils)}.Destructor {callerMemberName}", 3);
        }
    }
}
