// Part of the PhoneHost stand-in: the phone's own services (MAUI Essentials) that the app reads.
// On plain net10.0 they throw until a platform supplies them; here they keep their state in a
// JSON file in the folder that TORDEVO_PHONE_DIR names, so a second start sees the first one's data.
// The camera and the gallery give the image file that TORDEVO_PHOTO names; the phone is where
// TORDEVO_LOCATION says.
using System.Collections.Concurrent;
using System.Reflection;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Media;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PhoneHost;

public static class PhoneEssentials
{
    public static string Folder { get; private set; } = "";

    /// <summary>What the app asked the phone to open or share, newest last.</summary>
    public static List<string> Opened { get; } = new();

    /// <summary>The image file the camera and the gallery give (TORDEVO_PHOTO); without one the user cancels.</summary>
    public static string? Photo { get; set; } = Environment.GetEnvironmentVariable("TORDEVO_PHOTO");

    /// <summary>Where the phone is (TORDEVO_LOCATION, "latitude,longitude"); without one its location is off.</summary>
    public static Location? Location { get; set; } = Environment.GetEnvironmentVariable("TORDEVO_LOCATION")?.Split(',') is [var lat, var lng]
        ? new Location(double.Parse(lat, System.Globalization.CultureInfo.InvariantCulture), double.Parse(lng, System.Globalization.CultureInfo.InvariantCulture)) : null;

    public static void Install(string folder)
    {
        Folder = folder;
        Directory.CreateDirectory(folder);
        // A Brazilian phone: its language and formats (money as R$) are pt-BR until the app switches them.
        System.Globalization.CultureInfo.DefaultThreadCurrentCulture = System.Globalization.CultureInfo.DefaultThreadCurrentUICulture =
            System.Globalization.CultureInfo.GetCultureInfo("pt-BR");
        var store = new FileStore(Path.Combine(folder, "preferences.json"));
        // The app's caches (Akavache, MonkeyCache) keep their files in the app's local data: this phone's.
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateDirectory(Path.Combine(folder, "local")).FullName);

        DispatcherProvider.SetCurrent(new UiDispatcherProvider());
        SetInternal(typeof(MainThread), "SetCustomImplementation", (Func<bool>)(() => UiThread.IsCurrent), (Action<Action>)UiThread.Post);
        SetInternal(typeof(Preferences), "SetDefault", new PhonePreferences(store));
        SetInternal(typeof(SecureStorage), "SetDefault", new PhoneSecureStorage(store));
        SetInternal(typeof(Connectivity), "SetCurrent", new PhoneConnectivity());
        SetInternal(typeof(DeviceInfo), "SetCurrent", new PhoneDeviceInfo());
        SetInternal(typeof(AppInfo), "SetCurrent", new PhoneAppInfo());
        SetInternal(typeof(VersionTracking), "SetDefault", new PhoneVersionTracking(store));
        SetInternal(typeof(DeviceDisplay), "SetCurrent", new PhoneDisplay());
        SetInternal(typeof(Launcher), "SetDefault", new PhoneLauncher());
        SetInternal(typeof(Browser), "SetDefault", new PhoneLauncher());
        SetInternal(typeof(Share), "SetDefault", new PhoneLauncher());
        SetInternal(typeof(Clipboard), "SetDefault", new PhoneClipboard());
        SetInternal(typeof(FileSystem), "SetCurrent", new PhoneFileSystem(folder));
        SetInternal(typeof(Geocoding), "SetCurrent", new PhoneGeocoding());
        SetInternal(typeof(MediaPicker), "SetDefault", new PhoneMediaPicker());
        SetInternal(typeof(Geolocation), "SetDefault", new PhoneGeolocation());
        // A file's reading has no setter: the phone's own (the file at its path) takes the place of the throwing one.
        var harmony = new HarmonyLib.Harmony("PhoneHost");
        harmony.Patch(typeof(FileBase).GetMethod("PlatformOpenReadAsync", BindingFlags.Instance | BindingFlags.NonPublic),
            prefix: new HarmonyLib.HarmonyMethod(typeof(PhoneEssentials), nameof(OpenRead)));
        // Nor do the permissions: the phone's own check and request (Android's dialog) take their place.
        foreach (var (method, patch) in new[] { ("CheckStatusAsync", nameof(CheckPermission)), ("RequestAsync", nameof(RequestPermission)) })
            harmony.Patch(typeof(Permissions.BasePlatformPermission).GetMethod(method),
                prefix: new HarmonyLib.HarmonyMethod(typeof(PhoneEssentials), patch));
        DependencyService.RegisterSingleton<Microsoft.Maui.Controls.Internals.IFontNamedSizeService>(new PhoneFontSizes());
    }

    // The setters are internal in the reference assemblies: a platform host is what calls them.
    private static void SetInternal(Type type, string method, params object[] args)
        => type.GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)!.Invoke(null, args);

    private sealed class FileStore(string path)
    {
        private readonly ConcurrentDictionary<string, string> _values =
            File.Exists(path) ? JsonConvert.DeserializeObject<ConcurrentDictionary<string, string>>(File.ReadAllText(path))! : new();

        public string? Get(string key) => _values.TryGetValue(key, out var value) ? value : null;
        public bool Contains(string key) => _values.ContainsKey(key);

        public void Set(string key, string? value)
        {
            if (value is null) _values.TryRemove(key, out _); else _values[key] = value;
            lock (this) File.WriteAllText(path, JsonConvert.SerializeObject(_values, Formatting.Indented));
        }

        public void Clear(string prefix)
        {
            foreach (var key in _values.Keys.Where(k => k.StartsWith(prefix)).ToList()) _values.TryRemove(key, out _);
            Set(prefix + "\0", null);
        }
    }

    private sealed class PhonePreferences(FileStore store) : IPreferences
    {
        private static string Key(string key, string? sharedName) => $"pref:{sharedName}:{key}";
        public bool ContainsKey(string key, string? sharedName = null) => store.Contains(Key(key, sharedName));
        public void Remove(string key, string? sharedName = null) => store.Set(Key(key, sharedName), null);
        public void Clear(string? sharedName = null) => store.Clear($"pref:{sharedName}:");
        public void Set<T>(string key, T value, string? sharedName = null) => store.Set(Key(key, sharedName), value is null ? null : JsonConvert.SerializeObject(value));

        public T Get<T>(string key, T defaultValue, string? sharedName = null)
        {
            var json = store.Get(Key(key, sharedName));
            return json is null ? defaultValue : JsonConvert.DeserializeObject<T>(json)!;
        }
    }

    private sealed class PhoneSecureStorage(FileStore store) : ISecureStorage
    {
        public Task<string?> GetAsync(string key) => Task.FromResult(store.Get("secure:" + key));
        public Task SetAsync(string key, string value) { store.Set("secure:" + key, value); return Task.CompletedTask; }
        public bool Remove(string key) { var had = store.Contains("secure:" + key); store.Set("secure:" + key, null); return had; }
        public void RemoveAll() => store.Clear("secure:");
    }

    private sealed class PhoneVersionTracking(FileStore store) : IVersionTracking
    {
        private readonly PhoneAppInfo _app = new();
        private bool _firstBuildLaunch;

        public void Track()
        {
            var builds = BuildHistory;
            _firstBuildLaunch = !builds.Contains(CurrentBuild);
            if (_firstBuildLaunch)
                store.Set("versions:builds", string.Join("|", builds.Append(CurrentBuild)));
        }

        public bool IsFirstLaunchEver => BuildHistory.Count <= 1 && _firstBuildLaunch;
        /// <summary>
        /// Both flags follow only the build, unlike MAUI's VersionTracking, which tracks versions
        /// and builds in separate histories. Here FirstInstalledVersion is always the current
        /// version and VersionHistory is the list of builds.
        /// </summary>
        public bool IsFirstLaunchForCurrentVersion => _firstBuildLaunch;
        public bool IsFirstLaunchForCurrentBuild => _firstBuildLaunch;
        public string CurrentVersion => _app.VersionString;
        public string CurrentBuild => _app.BuildString;
        /// <summary>
        /// Always null, as are PreviousBuild's values: no record of the launch before this one is
        /// kept, while MAUI gives the version and build last run before the current one.
        /// </summary>
        public string? PreviousVersion => null;
        public string? PreviousBuild => null;
        public string? FirstInstalledVersion => CurrentVersion;
        public string? FirstInstalledBuild => BuildHistory.FirstOrDefault();
        public IReadOnlyList<string> VersionHistory => BuildHistory;
        public IReadOnlyList<string> BuildHistory => (store.Get("versions:builds") ?? "").Split('|', StringSplitOptions.RemoveEmptyEntries);
        public bool IsFirstLaunchForVersion(string version) => version == CurrentVersion && _firstBuildLaunch;
        public bool IsFirstLaunchForBuild(string build) => build == CurrentBuild && _firstBuildLaunch;
    }

    private static NetworkAccess _network = NetworkAccess.Internet;
    private static event EventHandler<ConnectivityChangedEventArgs>? NetworkChanged;

    /// <summary>The phone's network (the `network none|internet` action); a change is told to the app as the system does.</summary>
    public static NetworkAccess Network
    {
        get => _network;
        set
        {
            _network = value;
            NetworkChanged?.Invoke(Connectivity.Current, new ConnectivityChangedEventArgs(value, new[] { ConnectionProfile.WiFi }));
        }
    }

    private sealed class PhoneConnectivity : IConnectivity
    {
        /// <summary>
        /// Always WiFi, even while NetworkAccess is None, where MAUI reports the connection
        /// profiles actually in use.
        /// </summary>
        public IEnumerable<ConnectionProfile> ConnectionProfiles => new[] { ConnectionProfile.WiFi };
        public NetworkAccess NetworkAccess => Network;
        public event EventHandler<ConnectivityChangedEventArgs>? ConnectivityChanged { add => NetworkChanged += value; remove => NetworkChanged -= value; }
    }

    private sealed class PhoneDeviceInfo : IDeviceInfo
    {
        public string Model => "PhoneHost";
        public string Manufacturer => "PhoneHost";
        public string Name => Environment.MachineName;
        /// <summary>
        /// A fixed Android 14 virtual phone: only Name comes from the machine that runs it, while
        /// MAUI reports the real device's model, maker and OS version.
        /// </summary>
        public string VersionString => "14";
        public Version Version => new(14, 0);
        public DevicePlatform Platform => DevicePlatform.Android;
        public DeviceIdiom Idiom => DeviceIdiom.Phone;
        public DeviceType DeviceType => DeviceType.Virtual;
    }

    private sealed class PhoneAppInfo : IAppInfo
    {
        public string PackageName => "com.tordevo.app";
        public string Name => "TordeVo";
        public string VersionString => "1.0.0";
        public Version Version => new(1, 0, 0);
        public string BuildString => "1";
        public void ShowSettingsUI() => Opened.Add("settings:app");
        /// <summary>
        /// Always dark, where MAUI reports the system's current theme.
        /// </summary>
        public AppTheme RequestedTheme => AppTheme.Dark;
        public AppPackagingModel PackagingModel => AppPackagingModel.Packaged;
        public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;
    }

    private sealed class PhoneDisplay : IDeviceDisplay
    {
        public bool KeepScreenOn { get; set; }
        /// <summary>
        /// One fixed portrait screen. MainDisplayInfoChanged is never raised, because handlers
        /// added to it are dropped, whereas MAUI raises it when the phone rotates or the display
        /// changes.
        /// </summary>
        public DisplayInfo MainDisplayInfo => new(1080, 2400, 2.75, DisplayOrientation.Portrait, DisplayRotation.Rotation0);
        public event EventHandler<DisplayInfoChangedEventArgs>? MainDisplayInfoChanged { add { } remove { } }
    }

    private sealed class PhoneLauncher : ILauncher, IBrowser, IShare
    {
        /// <summary>
        /// Nothing is really opened or shared: each request is only added to Opened and reports
        /// success, and CanOpenAsync says yes to any URI, where MAUI asks the system.
        /// </summary>
        public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(true);
        public Task<bool> OpenAsync(Uri uri) { Opened.Add("open: " + uri); return Task.FromResult(true); }
        public Task<bool> OpenAsync(OpenFileRequest request) { Opened.Add("open file: " + request.File?.FullPath); return Task.FromResult(true); }
        public Task<bool> TryOpenAsync(Uri uri) => OpenAsync(uri);
        public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options) => OpenAsync(uri);
        public Task RequestAsync(ShareTextRequest request) { Opened.Add("share: " + (request.Text ?? request.Uri)); return Task.CompletedTask; }
        public Task RequestAsync(ShareFileRequest request) { Opened.Add("share file: " + request.File?.FullPath); return Task.CompletedTask; }
        public Task RequestAsync(ShareMultipleFilesRequest request) { Opened.Add("share files: " + request.Files?.Count); return Task.CompletedTask; }
    }

    private sealed class PhoneFileSystem(string folder) : IFileSystem
    {
        public string CacheDirectory => Directory.CreateDirectory(Path.Combine(folder, "cache")).FullName;
        public string AppDataDirectory => Directory.CreateDirectory(Path.Combine(folder, "data")).FullName;
        public Task<Stream> OpenAppPackageFileAsync(string filename) => Task.FromResult<Stream>(File.OpenRead(Path.Combine(AppContext.BaseDirectory, filename)));
        public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(File.Exists(Path.Combine(AppContext.BaseDirectory, filename)));
    }

    /// <summary>The phone's geocoder asks Google's geocoding API: here the backend that stands in for it.</summary>
    private sealed class PhoneGeocoding : IGeocoding
    {
        private static async Task<IEnumerable<JToken>> Geocode(string query)
        {
            using var http = new HttpClient();
            var json = JObject.Parse(await http.GetStringAsync($"{TordeVo.AppConfig.PrisaviaSettings.Backend.ApiBaseUrl}/maps/api/geocode/json?key=phone&{query}"));
            return json["results"]?.Children() ?? Enumerable.Empty<JToken>();
        }

        private static Location At(JToken result) => new((double)result["geometry"]!["location"]!["lat"]!, (double)result["geometry"]!["location"]!["lng"]!);

        public async Task<IEnumerable<Location>> GetLocationsAsync(string address)
            => (await Geocode("address=" + Uri.EscapeDataString(address))).Select(At).ToList();

        public async Task<IEnumerable<Placemark>> GetPlacemarksAsync(double latitude, double longitude)
            => (await Geocode(FormattableString.Invariant($"latlng={latitude},{longitude}"))).Select(result =>
            {
                string? Part(string type, string name = "long_name") => result["address_components"]?.FirstOrDefault(c => c["types"]!.Any(t => (string?)t == type))?[name]?.ToString();
                return new Placemark
                {
                    Location = At(result), CountryCode = Part("country", "short_name"), CountryName = Part("country"),
                    AdminArea = Part("administrative_area_level_1", "short_name"), SubAdminArea = Part("administrative_area_level_2"),
                    Locality = Part("administrative_area_level_2"), SubLocality = Part("sublocality"), Thoroughfare = Part("route"),
                    SubThoroughfare = Part("street_number"), PostalCode = Part("postal_code"), FeatureName = Part("route")
                };
            }).ToList();
    }

    private static bool OpenRead(FileBase __instance, ref Task<Stream> __result)
    {
        __result = Task.FromResult<Stream>(File.OpenRead(__instance.FullPath));
        return false;
    }

    /// <summary>The Android permissions behind Essentials' ones; those not listed need none at run time.</summary>
    private static string[] AndroidPermissions(Permissions.BasePlatformPermission permission) => permission switch
    {
        Permissions.LocationWhenInUse => ["android.permission.ACCESS_COARSE_LOCATION", "android.permission.ACCESS_FINE_LOCATION"],
        _ => []
    };

    /// <summary>A phone with no position (no TORDEVO_LOCATION) has its location off: nothing is asked then.</summary>
    private static PermissionStatus Status(Permissions.BasePlatformPermission permission) =>
        permission is Permissions.LocationWhenInUse && Location is null ? PermissionStatus.Disabled
        : AndroidPermissions(permission).All(Android.Content.Context.GrantedPermissions.Contains) ? PermissionStatus.Granted : PermissionStatus.Denied;

    private static bool CheckPermission(Permissions.BasePlatformPermission __instance, ref Task<PermissionStatus> __result)
    {
        __result = Task.FromResult(Status(__instance));
        return false;
    }

    /// <summary>Asks as the app's activity does and waits for the user's answer to the system's dialog.</summary>
    private static bool RequestPermission(Permissions.BasePlatformPermission __instance, ref Task<PermissionStatus> __result)
    {
        var permissions = AndroidPermissions(__instance);
        if (Status(__instance) is not PermissionStatus.Denied and var status)
        {
            __result = Task.FromResult(status);
            return false;
        }
        Phone.Activity.RequestPermissions(permissions, 0x7E0);
        __result = Answer(__instance);
        return false;

        // Waits where the app asked (its UI thread), where the answer comes.
        async Task<PermissionStatus> Answer(Permissions.BasePlatformPermission permission)
        {
            while (Phone.Activity.PermissionRequests.Any(r => r.Permissions == permissions))
                await Task.Delay(100);
            return Status(permission);
        }
    }

    private sealed class PhoneGeolocation : IGeolocation
    {
        public Task<Location?> GetLastKnownLocationAsync() => Task.FromResult(Location);
        /// <summary>
        /// The request's accuracy, its timeout and the token are ignored: the fixed Location comes
        /// back at once. IsEnabled stays true even when Location is null, and listening never
        /// starts, so LocationChanged never fires.
        /// </summary>
        public Task<Location?> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken) => Task.FromResult(Location);
        public bool IsListeningForeground => false;
        public bool IsEnabled => true;
        public Task<bool> StartListeningForegroundAsync(GeolocationListeningRequest request) => Task.FromResult(false);
        public void StopListeningForeground() { }
        public event EventHandler<GeolocationLocationChangedEventArgs>? LocationChanged { add { } remove { } }
        public event EventHandler<GeolocationListeningFailedEventArgs>? ListeningFailed { add { } remove { } }
    }

    private sealed class PhoneMediaPicker : IMediaPicker
    {
        public bool IsCaptureSupported => true;
        public Task<FileResult?> PickPhotoAsync(MediaPickerOptions? options = null) => Task.FromResult(File.Exists(Photo) ? new FileResult(Photo) : null);
        /// <summary>
        /// Capturing gives the same file as picking, and every video call gives nothing, where MAUI
        /// opens the camera or gallery.
        /// </summary>
        public Task<FileResult?> CapturePhotoAsync(MediaPickerOptions? options = null) => PickPhotoAsync(options);
        public async Task<List<FileResult>> PickPhotosAsync(MediaPickerOptions? options = null) => await PickPhotoAsync(options) is { } photo ? [photo] : [];
        public Task<FileResult?> PickVideoAsync(MediaPickerOptions? options = null) => Task.FromResult<FileResult?>(null);
        public Task<List<FileResult>> PickVideosAsync(MediaPickerOptions? options = null) => Task.FromResult(new List<FileResult>());
        public Task<FileResult?> CaptureVideoAsync(MediaPickerOptions? options = null) => Task.FromResult<FileResult?>(null);
    }

    private sealed class PhoneClipboard : IClipboard
    {
        private string? _text;
        public bool HasText => !string.IsNullOrEmpty(_text);
        /// <summary>
        /// The text lives only in this object, so nothing outside the app sees it, unlike the
        /// system clipboard that MAUI uses.
        /// </summary>
        public Task SetTextAsync(string? text) { _text = text; ClipboardContentChanged?.Invoke(this, EventArgs.Empty); return Task.CompletedTask; }
        public Task<string?> GetTextAsync() => Task.FromResult(_text);
        public event EventHandler<EventArgs>? ClipboardContentChanged;
    }

    /// <summary>The sizes that XAML names (FontSize="Title"), as the phone's text styles have them.</summary>
    private sealed class PhoneFontSizes : Microsoft.Maui.Controls.Internals.IFontNamedSizeService
    {
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10, NamedSize.Small or NamedSize.Caption => 12, NamedSize.Medium or NamedSize.Body or NamedSize.Subtitle => 16,
            NamedSize.Large => 22, NamedSize.Title => 24, _ => 14
        };
    }

    /// <summary>Work for the UI goes to the phone's UI thread.</summary>
    private sealed class UiDispatcherProvider : IDispatcherProvider
    {
        private readonly UiDispatcher _dispatcher = new();
        /// <summary>
        /// Gives the UI dispatcher on every thread, where MAUI gives null on a thread that has
        /// none. A dispatcher taken on a worker thread therefore still sends its work to the UI
        /// thread.
        /// </summary>
        public IDispatcher? GetForCurrentThread() => _dispatcher;
    }

    private sealed class UiDispatcher : IDispatcher
    {
        public bool IsDispatchRequired => !UiThread.IsCurrent;
        /// <summary>
        /// Runs the action inline when already on the UI thread, where MAUI's Android dispatcher
        /// posts it to run later.
        /// </summary>
        public bool Dispatch(Action action) { if (UiThread.IsCurrent) action(); else UiThread.Post(action); return true; }
        public bool DispatchDelayed(TimeSpan delay, Action action) { _ = Task.Delay(delay).ContinueWith(_ => UiThread.Post(action)); return true; }
        public IDispatcherTimer CreateTimer() => new UiTimer();
    }

    private sealed class UiTimer : IDispatcherTimer
    {
        private Timer? _timer;
        public TimeSpan Interval { get; set; }
        public bool IsRepeating { get; set; } = true;
        public bool IsRunning => _timer is not null;
        public event EventHandler? Tick;
        public void Start() => _timer = new Timer(_ => UiThread.Post(() => { Tick?.Invoke(this, EventArgs.Empty); if (!IsRepeating) Stop(); }), null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);
        public void Stop() { _timer?.Dispose(); _timer = null; }
    }
}
