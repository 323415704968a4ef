// PhoneHost: plays the Android system for the app on a machine with no phone. It installs the
// phone's services, creates the application and the launcher activity as Android would, and then
// shows each screen as text and takes the user's actions from standard input, one a line:
//   type <property> <text>   types into the page's bound property
//   tap <button text | command name>
//   swipe <text | x:Name>    drags a swipe view (e.g. a drag-to-confirm) to its end
//   back                     the phone's back key
//   link <url>               opens a link in the running app
//   locale <tag>             changes the phone's language (e.g. es-AR)
//   allow | deny             answers the app's permission request
//   network none|internet    takes the phone off the network or back on
//   push <title> [key=value ...] [body]   a push message (Firebase) reaches the phone
//   quit
// Settings: TORDEVO_PHONE_DIR (the phone's storage), TORDEVO_API_URL and TORDEVO_CHAT_API_URL
// (the backend that the app talks to), TORDEVO_LINK (a link the app is opened with),
// TORDEVO_STORE_UPDATE (the version code of an update the store offers; none by default),
// TORDEVO_PHOTO (the image file the camera and the gallery give), TORDEVO_LOCATION (where the
// phone is, "latitude,longitude").
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Mopups.Services;
using PhoneHost;
using TordeVo.AppConfig;
using Plugin.Firebase.CloudMessaging;
using Xamarin.Google.Android.Play.Core.AppUpdate;
using Xamarin.Google.Android.Play.Core.Install.Model;

// The user's actions run on the phone's UI thread.
await UiThread.Enter();
var folder = Environment.GetEnvironmentVariable("TORDEVO_PHONE_DIR") ?? Path.Combine(Path.GetTempPath(), "tordevo-phone");
var activity = Phone.Start(folder, Environment.GetEnvironmentVariable("TORDEVO_LINK"));

await Show();
while (await Task.Run(Console.ReadLine) is { } line)
{
    var parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
    if (parts.Length == 0) continue;
    var page = Screen.CurrentPage(Window());
    var done = parts[0] switch
    {
        "quit" => null,
        "back" => Back(),
        "link" when parts.Length > 1 => Phone.OpenLink(parts[1]),
        "locale" when parts.Length > 1 => Phone.ChangeLocale(parts[1]),
        "allow" or "deny" => Phone.AnswerPermissions(parts[0] == "allow"),
        "push" when parts.Length > 1 => Push(line.Trim()[4..].Trim()),
        "tap" when parts.Length > 1 && page is not null => Tap(page, line.Trim()[4..].Trim()),
        "type" when parts.Length > 2 && page is not null => Screen.Type(page, parts[1], parts[2]),
        "swipe" when parts.Length > 1 && page is not null => Screen.Swipe(MopupService.Instance.PopupStack.LastOrDefault() ?? page, line.Trim()[6..].Trim()),
        "network" when parts.Length > 1 && Enum.TryParse<Microsoft.Maui.Networking.NetworkAccess>(parts[1], true, out var network) => (PhoneEssentials.Network = network) == network,
        _ => false
    };
    if (done is null) break;
    if (done == false) Console.WriteLine($"(nothing to do for \"{line.Trim()}\")");
    await Show();
}

// The title is the words before the first key=value; the pairs are the message's data; the words after them its body.
static bool Push(string text)
{
    var words = text.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    var title = string.Join(' ', words.TakeWhile(w => !w.Contains('=')));
    var pairs = words.SkipWhile(w => !w.Contains('=')).TakeWhile(w => w.Contains('='));
    var data = pairs.Select(w => w.Split('=', 2)).ToDictionary(p => p[0], p => p[1]);
    var body = string.Join(' ', words.SkipWhile(w => !w.Contains('=')).SkipWhile(w => w.Contains('=')));
    ((Plugin.Firebase.CloudMessaging.FirebaseCloudMessagingImplementation)Plugin.Firebase.CloudMessaging.CrossFirebaseCloudMessaging.Current)
        .Receive(new Plugin.Firebase.CloudMessaging.FCMNotification { Title = title, Body = body, Data = data });
    return true;
}

static Microsoft.Maui.Controls.Window? Window() => Microsoft.Maui.Controls.Application.Current?.Windows.FirstOrDefault();

bool? Tap(Page page, string name)
{
    // A native dialog on top takes the tap first, then a popup, then the page.
    var dialog = AlertDialog.Showing.LastOrDefault();
    if (dialog is not null)
    {
        var button = dialog.Buttons.FirstOrDefault(b => string.Equals(b.Text, name, StringComparison.OrdinalIgnoreCase));
        if (button is null) return false;
        button.PerformClick();
        return true;
    }
    var popup = MopupService.Instance.PopupStack.LastOrDefault();
    return Screen.Tap(popup ?? page, name);
}

bool? Back()
{
    if (MopupService.Instance.PopupStack.LastOrDefault() is { } popup)
    {
        if (!popup.SendBackButtonPressed() && MopupService.Instance.PopupStack.Contains(popup))
            _ = MopupService.Instance.PopAsync();
        return true;
    }
    activity.OnKeyDown(Keycode.Back, new KeyEvent());
    return true;
}

// The app works asynchronously: the screen is printed once it has stopped changing (a loading
// popup's spinner still turns).
static async Task Show()
{
    string last = "", now = Describe();
    for (var i = 0; i < 50 && (now != last || MopupService.Instance.PopupStack.Any(p => p is TordeVo.Controls.LoadingPopup)); i++)
    {
        last = now;
        await Screen.LoadWebViews(MopupService.Instance.PopupStack.Prepend<Element?>(Screen.CurrentPage(Window())).OfType<Element>());
        await Task.Delay(200);
        now = Describe();
    }
    Console.WriteLine(now);
    Console.WriteLine();
    // Toasts, snackbars and opened links are shown once, with the screen they came on.
    PhoneEssentials.Opened.Clear();
    lock (CommunityToolkit.Maui.Alerts.Toast.Shown) CommunityToolkit.Maui.Alerts.Toast.Shown.Clear();
    lock (CommunityToolkit.Maui.Alerts.Snackbar.Shown) CommunityToolkit.Maui.Alerts.Snackbar.Shown.Clear();
    lock (AppUpdateManagerFactory.StartedFlows) AppUpdateManagerFactory.StartedFlows.Clear();
    lock (FirebaseCloudMessagingImplementation.Posted) FirebaseCloudMessagingImplementation.Posted.Clear();
    Phone.Notified.UnionWith(DueNotifications());
}

static IEnumerable<Plugin.LocalNotification.NotificationRequest> DueNotifications() =>
    Plugin.LocalNotification.LocalNotificationCenter.Current.GetDeliveredNotificationList().Result.Where(n => !Phone.Notified.Contains(n));

static string Describe()
{
    // The app may change the screen while it is read: it is read again.
    string text;
    while (true)
        try { text = Screen.Describe(Screen.CurrentPage(Window()), MopupService.Instance.PopupStack); break; }
        catch (InvalidOperationException) { Thread.Sleep(50); }
    foreach (var dialog in AlertDialog.Showing)
        text += $"\n== dialog \"{dialog.Title}\"\n  {dialog.Message}\n  " + string.Join(" ", dialog.Buttons.Select(b => $"[{b.Text}]"));
    foreach (var opened in PhoneEssentials.Opened)
        text += $"\n(opened {opened})";
    lock (CommunityToolkit.Maui.Alerts.Toast.Shown)
        foreach (var toast in CommunityToolkit.Maui.Alerts.Toast.Shown)
            text += $"\n(toast: {toast.Text})";
    lock (CommunityToolkit.Maui.Alerts.Snackbar.Shown)
        foreach (var snackbar in CommunityToolkit.Maui.Alerts.Snackbar.Shown)
            text += $"\n(snackbar: {snackbar.Text})";
    lock (FirebaseCloudMessagingImplementation.Posted)
        foreach (var (channel, push) in FirebaseCloudMessagingImplementation.Posted)
            text += $"\n(notification [{channel}]: {push.Title}{(string.IsNullOrEmpty(push.Body) ? "" : " - " + push.Body)})";
    foreach (var notification in DueNotifications())
        text += $"\n(notification: {notification.Title} - {notification.Description})";
    lock (AppUpdateManagerFactory.StartedFlows)
        foreach (var flow in AppUpdateManagerFactory.StartedFlows)
            text += $"\n(store: {(flow == AppUpdateType.Immediate ? "immediate" : "flexible")} update started)";
    foreach (var request in Phone.Activity.PermissionRequests)
        text += $"\n== permission request: {string.Join(", ", request.Permissions)} (allow / deny)";
    return text;
}

/// <summary>The phone's side of the app's window: the screen it is shown on.</summary>
sealed class ScreenWindowHandler() : Microsoft.Maui.Handlers.ElementHandler<Microsoft.Maui.IWindow, object>(ElementMapper)
{
    protected override object CreatePlatformElement() => new();
}

public static class Phone
{
    public static TordeVo.MainActivity Activity { get; private set; } = null!;

    /// <summary>Local notifications already shown on screen.</summary>
    public static HashSet<Plugin.LocalNotification.NotificationRequest> Notified { get; } = new();

    /// <summary>
    /// Starts the app as Android does: the phone's services, the application, then the launcher
    /// activity (opened by a link when one is given), whose creation makes the app's window.
    /// </summary>
    public static TordeVo.MainActivity Start(string folder, string? link = null)
    {
        PhoneEssentials.Install(folder);
        AppUpdateManagerFactory.AvailableVersionCode = int.TryParse(Environment.GetEnvironmentVariable("TORDEVO_STORE_UPDATE"), out var version) ? version : 0;

        var application = new TordeVo.MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
        application.OnCreate();

        // The app picks its backend when it starts; on this machine the settings point it at the local one.
        if (Environment.GetEnvironmentVariable("TORDEVO_API_URL") is { Length: > 0 } apiUrl)
            PrisaviaSettings.Backend.ApiBaseUrl = apiUrl;
        if (Environment.GetEnvironmentVariable("TORDEVO_CHAT_API_URL") is { Length: > 0 } chatUrl)
            PrisaviaSettings.Backend.ChatApiBaseUrl = chatUrl;

        var intent = link is { Length: > 0 }
            ? new Intent(Intent.ActionView) { Data = Android.Net.Uri.Parse(link) }
            : new Intent(Intent.ActionMain);
        var activity = Activity = new TordeVo.MainActivity { Intent = intent };
        new Instrumentation().CallActivityOnCreate(activity, null);

        // The phone's window is there: the app's window gets the platform handler that the app checks for.
        if (Microsoft.Maui.Controls.Application.Current?.Windows.FirstOrDefault() is { } window)
        {
            var screen = new ScreenWindowHandler();
            screen.SetMauiContext(new Microsoft.Maui.MauiContext(new ScreenServices(application.Services)));
            window.Handler = screen;
        }
        return activity;
    }

    /// <summary>A link opened while the app runs: the system hands it to the running activity (SingleTop).</summary>
    public static bool OpenLink(string url)
    {
        new Instrumentation().CallActivityOnNewIntent(Activity, new Intent(Intent.ActionView) { Data = Android.Net.Uri.Parse(url) });
        return true;
    }

    /// <summary>
    /// The user picks another language for the phone: the system sends the locale-changed broadcast to
    /// the receivers that the app's manifest declares for it (its [BroadcastReceiver] classes' intent filters).
    /// </summary>
    public static bool ChangeLocale(string tag)
    {
        Java.Util.Locale.Default = Java.Util.Locale.ForLanguageTag(tag);
        var intent = new Intent(Intent.ActionLocaleChanged);
        var receivers = typeof(TordeVo.MainApplication).Assembly.GetTypes()
            .Where(t => t.IsSubclassOf(typeof(BroadcastReceiver)) && t.GetCustomAttributes(typeof(BroadcastReceiverAttribute), false) is [BroadcastReceiverAttribute { Enabled: true }])
            .Where(t => t.GetCustomAttributes(typeof(IntentFilterAttribute), false).Cast<IntentFilterAttribute>().Any(f => f.Actions.Contains(intent.Action)));
        foreach (var receiver in receivers)
            ((BroadcastReceiver)Activator.CreateInstance(receiver)!).OnReceive(Android.App.Application.Context, intent);
        return true;
    }

    /// <summary>The user answers the system's permission dialog for the app's pending requests.</summary>
    public static bool AnswerPermissions(bool allow)
    {
        var requests = Activity.PermissionRequests.ToList();
        Activity.PermissionRequests.Clear();
        foreach (var (permissions, requestCode) in requests)
        {
            if (allow) Context.GrantedPermissions.UnionWith(permissions);
            Activity.OnRequestPermissionsResult(requestCode, permissions,
                permissions.Select(_ => allow ? Android.Content.PM.Permission.Granted : Android.Content.PM.Permission.Denied).ToArray());
        }
        return requests.Count > 0;
    }
}

/// <summary>The phone's services for what is on screen: the animation clock, then the app's own.</summary>
sealed class ScreenServices(IServiceProvider services) : IServiceProvider
{
    private readonly Microsoft.Maui.Animations.IAnimationManager _animations = new Microsoft.Maui.Animations.AnimationManager(new Microsoft.Maui.Animations.Ticker());

    public object? GetService(Type serviceType)
        => serviceType == typeof(Microsoft.Maui.Animations.IAnimationManager) ? _animations : services.GetService(serviceType);
}
