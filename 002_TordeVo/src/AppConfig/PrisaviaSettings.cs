/*
 * Holds app-wide state as static members: some kept only in memory, many persisted in MAUI
 * Preferences under their property names, and the password in SecureStorage. SetEnviroment picks
 * the API and chat base URLs from the production flag and the device culture, and it wipes the
 * cache and login state when the persisted environment changes. Initialize maps the MAUI platform,
 * tracks version launches and builds the version string, in that order, because SetVersion reads
 * the platform that was just mapped. Nested classes group the auth, user, deep-link, push, theme
 * and color values.
 */
using System.Collections.Generic;
using System.Globalization;
using TordeVo.Common.Extensions;
using TordeVo.Helpers;
using TordeVo.Models.GeneralApiModels;
using TordeVo.Models.Enums.ApiEnums;
using TordeVo.PrismUtils;
using TordeVo.Services;
using PrisaVia.Extensions;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using Prism.Events;
using System;
using TordeVo.Interfaces;
using DevicePlatform = TordeVo.Helpers.DevicePlatform;

namespace TordeVo.AppConfig;
public static class PrisaviaSettings
{
    public static bool IsRunningOnProductionEnviroment = false;

    public static bool IsRunningOnTestEnviroment { get; set; }
    public static bool ShowTestBanner { get; set; }
    public static bool IsOffline { get; set; } = false;
    public static bool IsDebugMode { get; set; }

    /// <summary>
    /// A non-production call turns on the test banner and debug mode. Example: isProduction false
    /// with an Argentine culture sets ApiBaseUrl to the Argentine test host and stores HLOG; if the
    /// stored value was PRODUCTION, the cache and login state are wiped first.
    /// </summary>
    public static void SetEnviroment(bool isProduction)
    {
        IsRunningOnTestEnviroment = !isProduction;
        ShowTestBanner = IsRunningOnTestEnviroment;

        var isArgentina = CheckIfArgentina();

        // The region affects only ApiBaseUrl; the chat URL below depends on the production flag
        // alone.
        if (isArgentina)
        {
            Backend.ApiBaseUrl = isProduction ? "https://api-ar.example" : "https://api-ar-hlog.example";
        }
        else
        {
            Backend.ApiBaseUrl = isProduction ? "https://api.example" : "https://api-hlog.example";
        }

        Backend.ChatApiBaseUrl = isProduction ? "https://chat.example" : "https://chat-hlog.example";
        IsDebugMode = IsRunningOnTestEnviroment;

        var lastEnv = isProduction ? "PRODUCTION" : "HLOG";

        // LastEnvironment is read from Preferences and defaults to HLOG, so a fresh install
        // started in production counts as a switch. On a switch, the cache, token, token expiry,
        // push token, tip, password, user id and saved user JSON are reset, so none of them
        // carries over between backends.
        if (LastEnvironment != lastEnv)
        {
            // A failure while clearing the cache is swallowed so that the credential reset below
            // still runs.
            try
            {
                AppCache.Instance.EmptyAll();
            }
            catch (Exception ex)
            {
                // Ignore cache clearing errors
            }
                
            Auth.IsLogged = false;
            Auth.Token = null;
            Session.PushToken = string.Empty;
            Auth.TokenValidUntil = DateTime.MinValue;        
            Session.CurrentTip = null;
            User.Password = null;
            User.Id = null;
            User.CurrentUserJsonData = null;
        }

        // Written after the reset, so an exception thrown during the reset leaves the old value in
        // place, and the reset repeats on the next call.
        LastEnvironment = lastEnv;
    }
    
    /// <summary>
    /// The first available culture source decides the region. An app-set
    /// Localization.CurrentCulture decides alone, even when its check fails; otherwise
    /// CurrentUICulture is checked, then InstalledUICulture. Any Spanish culture counts, so es-ES
    /// returns true just like es-AR. Any exception yields false.
    /// </summary>
    private static bool CheckIfArgentina()
    {
        try
        {
            if (Localization.CurrentCulture != null)
            {
                var culture = Localization.CurrentCulture;
                return culture.Name == "es-AR" || culture.TwoLetterISOLanguageName == "es";
            }
            
            var currentUiCulture = CultureInfo.CurrentUICulture;
            if (currentUiCulture != null)
            {
                if (currentUiCulture.Name == "es-AR" || currentUiCulture.Name.StartsWith("es"))
                    return true;
            }

            var installedUiCulture = CultureInfo.InstalledUICulture;
            if (installedUiCulture != null)
            {
                if (installedUiCulture.Name == "es-AR" || installedUiCulture.Name.StartsWith("es"))
                    return true;
            }            
        }
        catch
        {
            // ignore any issues reading culture info
        }

        return false;
    }


    /// <summary>
    /// Persisted marker of the environment that SetEnviroment last configured and compares against;
    /// it reads HLOG when it has never been written.
    /// </summary>
    public static string LastEnvironment
    {
        get => Preferences.Get(nameof(LastEnvironment), "HLOG");
        set => Preferences.Set(nameof(LastEnvironment), value);
    }

    /// <summary>
    /// These flags and LastPartyYear read and write Preferences on every access, keyed by the
    /// property name, so renaming a property loses its stored value.
    /// </summary>
    public static bool IsFirstRun
    {
        get => Preferences.Get(nameof(IsFirstRun), true);
        set => Preferences.Set(nameof(IsFirstRun), value);
    }

    public static bool IsFirstV2Run
    {
        get => Preferences.Get(nameof(IsFirstV2Run), true);
        set => Preferences.Set(nameof(IsFirstV2Run), value);
    }
    public static int LastPartyYear
    {
        get => Preferences.Get(nameof(LastPartyYear), 0);
        set => Preferences.Set(nameof(LastPartyYear), value);
    }    

    public static bool ShowTranslationFab
    {
        get => Preferences.Get(nameof(ShowTranslationFab), true);
        set => Preferences.Set(nameof(ShowTranslationFab), value);
    }
    

    /// <summary>
    /// Runs once: IsInitialized short-circuits later calls. A failure leaves IsInitialized false,
    /// so the next call retries the whole sequence.
    /// </summary>
    public static void Initialize()
    {
        if(IsInitialized)
            return;

        try
        {
            // Platforms other than Android, iOS and WinUI leave Platform.Current unchanged.
            var current = Microsoft.Maui.Devices.DeviceInfo.Current.Platform;

            if (current == Microsoft.Maui.Devices.DevicePlatform.Android)
                PrisaviaSettings.Platform.Current = DevicePlatform.Android;
            else if (current == Microsoft.Maui.Devices.DevicePlatform.iOS)
                PrisaviaSettings.Platform.Current = DevicePlatform.Ios;
            else if (current == Microsoft.Maui.Devices.DevicePlatform.WinUI)
                PrisaviaSettings.Platform.Current = DevicePlatform.Uwp;
                
            // Track must run before IsFirstLaunchForCurrentBuild is read; the first launch of each
            // new build drops the cached sponsors.
            VersionTracking.Track();
            
            if (VersionTracking.IsFirstLaunchForCurrentBuild)
            {
                AppCache.Instance.Empty(AppCache.Keys.Sponsors);
            }

            // Runs after the platform mapping because SetVersion branches on Platform.IsAndroid.
            PrisaviaSettings.AppInfo.SetVersion();

            IsInitialized = true;
        }
        catch (Exception ex)
        {
            TordeVo.Services.AnalyticsService.Instance.TrackException(ex);

            IsInitialized = false;
        }
    }

    public static bool IsInitialized { get; set; } = false;

    /// <summary>
    /// These forward to User, so each read reflects User.Current at that moment.
    /// </summary>
    public static bool IsGoalkeeper => User.IsGoalkeeper;
    public static bool IsGoalkeeperLocked => User.IsGoalKeeperLocked;

    public static bool IsContratante => !User.IsGoalkeeper;

    public static string UserId => User.Current?.Id;
    public static UserModel CurrentUser => User.Current;

    public static class Cache
    {
        /// <summary>
        /// Static initializers run once, when Cache is initialized, so these durations reflect
        /// IsRunningOnTestEnviroment at that moment: 15 seconds for test, one hour otherwise. Later
        /// SetEnviroment calls do not recompute them.
        /// </summary>
        public static TimeSpan JsonFileTimeout = IsRunningOnTestEnviroment ? TimeSpan.FromSeconds(15) : TimeSpan.FromHours(1);
        public static TimeSpan ApiCallResultTimeout = IsRunningOnTestEnviroment ? TimeSpan.FromSeconds(15) : TimeSpan.FromHours(1);
    }

    public static class Tracking
    {
        public static InstallReferrer InstallReferrer { get; set; }
    }

    public static class Features
    {
        public static Dictionary<string, bool> Items = new();

        /// <summary>
        /// An unknown name and a null Items dictionary both report the feature as disabled.
        /// </summary>
        public static bool IsEnabled(string name)
        {
            if (Items?.TryGetValue(name, out bool enabled) == true)
                return enabled;
            
            return false;
        }
    }

    public static class Keys
    {
        public const string GoogleCloud = "YOUR_GOOGLE_CLOUD_API_KEY";
        public static string GooglePlaces { get => "YOUR_GOOGLE_PLACES_API_KEY"; }
    }

    public static class Instances
    {
        /// <summary>
        /// Holders for shared services; each stays null until something assigns it.
        /// </summary>
        public static IEventAggregator EventAggregator { get; set; }
        public static ChatManager ChatManagerInstance { get; set; }
        internal static AkavacheService AkavacheService { get; set; }
        public static FFImageLoading.ImageService ImageServiceInstance { get; set; }
        public static DryIoc.IContainer Container { get; set; }
        public static IFacebookEvents FacebookEvents { get; set; }
    }

    public static class AppColors
    {
        public static Color PrisaviaPurpleLight => Color.FromArgb("#6113B1");

        public static Color PrisaviaPurple => Color.FromArgb("#330066");
        public static Color PrisaviaGreen => Color.FromArgb("#66CC33");
        public static Color PrisaviaYellow => Color.FromArgb("#FFC400");
        public static Color PrisaviaGreenDark => Color.FromArgb("#00B04C");
        public static Color PrisaviaRed => Color.FromArgb("#FC4444");
        /// <summary>
        /// Recomputed on every read from UserInterface.Theme, so a theme change shows up on the
        /// next read without any refresh; the brand colors above are fixed.
        /// </summary>
        public static Color Color0 => UserInterface.Theme == AppTheme.Dark ? Color.FromArgb("#000000") : Color.FromArgb("#ffffff");
        public static Color Color1 => UserInterface.Theme == AppTheme.Dark ? Color.FromArgb("#111111") : Color.FromArgb("#eeeeee");
        public static Color Color2 => UserInterface.Theme == AppTheme.Dark ? Color.FromArgb("#222222") : Color.FromArgb("#dddddd");
        public static Color Color3 => UserInterface.Theme == AppTheme.Dark ? Color.FromArgb("#333333") : Color.FromArgb("#cccccc");
        public static Color Color4 => UserInterface.Theme == AppTheme.Dark ? Color.FromArgb("#444444") : Color.FromArgb("#bbbbbb");
        public static Color Color5 => UserInterface.Theme == AppTheme.Dark ? Color.FromArgb("#555555") : Color.FromArgb("#aaaaaa");
        public static Color Color6 => UserInterface.Theme == AppTheme.Dark ? Color.FromArgb("#666666") : Color.FromArgb("#999999");
        public static Color Color7 => UserInterface.Theme == AppTheme.Dark ? Color.FromArgb("#777777") : Color.FromArgb("#888888");
        public static Color Color8 => UserInterface.Theme == AppTheme.Dark ? Color.FromArgb("#888888") : Color.FromArgb("#777777");
        public static Color Color9 => UserInterface.Theme == AppTheme.Dark ? Color.FromArgb("#999999") : Color.FromArgb("#666666");

        public static Color WindowBackgroundColor => UserInterface.Theme == AppTheme.Dark ? Colors.Black : Colors.White;
        public static Color ForegroundColor => UserInterface.Theme == AppTheme.Dark ? Colors.White : Colors.Black;
    }
    public static class UserInterface
    {
        /// <summary>
        /// Theme and ThemePreference share one Preferences key, the string Theme, which holds the
        /// enum's int value; Dark is the default when the key is unset.
        /// </summary>
        public static AppTheme Theme
        {
            get => (AppTheme)ThemePreference;
            set => ThemePreference = (int)value;
        }
        public static int ThemePreference
        {
            get => Preferences.Get(nameof(Theme), (int)AppTheme.Dark);
            set => Preferences.Set(nameof(Theme), value);
        }
    }

    public static class DeviceInfo
    {
        public static double ScreenHeight { get; set; }
        public static double ScreenWidth { get; set; }
        public static double ScreenDensity { get; set; }
        public static double DeviceImagePixel { get; set; }
    }

    public static class AppInfo
    {
        /// <summary>
        /// Android gets VersionString alone, while other platforms append the build, so
        /// VersionString 2.3.0 with BuildString 41 gives 2.3.0.41. Depends on Platform.Current
        /// being set first.
        /// </summary>
        public static void SetVersion()
        {
            if (PrisaviaSettings.Platform.IsAndroid)
                Version = Microsoft.Maui.ApplicationModel.AppInfo.VersionString;
            else
                Version = Microsoft.Maui.ApplicationModel.AppInfo.VersionString + "." + Microsoft.Maui.ApplicationModel.AppInfo.BuildString;
        }

        public static string Version { get; set; }
        public static string UserAgent { get; set; }
    }

    public static class Localization
    {
        public static CultureInfo CurrentCulture { get; set; }
    }

    public static class Auth
    {
        public static bool UseFingerprint
        {
            get => Preferences.Get(nameof(UseFingerprint), false);
            set => Preferences.Set(nameof(UseFingerprint), value);
        }

        /// <summary>
        /// DateTime.MinValue when unset, so IsTokenValid stays false until a later expiry is
        /// stored; the comparison uses local time through DateTime.Now.
        /// </summary>
        public static DateTime TokenValidUntil
        {
            get => Preferences.Get(nameof(TokenValidUntil), DateTime.MinValue);
            set => Preferences.Set(nameof(TokenValidUntil), value);
        }

        public static bool IsTokenValid => TokenValidUntil > DateTime.Now;
        public static bool IsLogged { get; set; } = false;

        public static string Token
        {
            get => Preferences.Get(nameof(Token), null);
            set => Preferences.Set(nameof(Token), value);
        }

        /// <summary>
        /// Reading Password here can block on SecureStorage; a whitespace-only value counts as
        /// missing.
        /// </summary>
        public static bool HasCredentials => !string.IsNullOrWhiteSpace(User.UserName) && !string.IsNullOrWhiteSpace(User.Password);

        public static bool IsFirstLogin { get; internal set; } = true;

        public static bool IsAutoStart = false;
        public static bool IsLogginIn = false;
    }

    public static class User
    {

        /// <summary>
        /// The getter blocks on SecureStorage. When nothing is stored there, it moves a non-empty
        /// Preferences value into SecureStorage, removes the old entry and returns that value; it
        /// returns an empty string when neither source has one.
        /// </summary>
        public static string Password
        {
            get
            {
                var stored = SecureStorage.Default.GetAsync(nameof(Password)).GetAwaiter().GetResult();
                if (stored != null)
                    return stored;

                var legacy = Preferences.Get(nameof(Password), "");
                if (!string.IsNullOrEmpty(legacy))
                {
                    SecureStorage.Default.SetAsync(nameof(Password), legacy).GetAwaiter().GetResult();
                    Preferences.Remove(nameof(Password));
                }

                return legacy;
            }
            set
            {
                // Null and empty both delete the secure entry, and the Preferences copy is removed
                // in every case, so no plain copy survives a write.
                if (string.IsNullOrEmpty(value))
                    SecureStorage.Default.Remove(nameof(Password));
                else
                    SecureStorage.Default.SetAsync(nameof(Password), value).GetAwaiter().GetResult();

                Preferences.Remove(nameof(Password));
            }
        }

        public static string UserName
        {
            get => Preferences.Get(nameof(UserName), "");
            set => Preferences.Set(nameof(UserName), value);
        }

        public static string Id
        {
            get => Preferences.Get(nameof(Id), "");
            set => Preferences.Set(nameof(Id), value);
        }

        public static DateTime QuizLastTryDate
        {
            get
            {
                // Returns DateTime.MinValue when no attempt has been stored.
                var date = Preferences.Get(nameof(QuizLastTryDate), DateTime.MinValue);

                if (date != DateTime.MinValue)
                    return date;
                else
                    return DateTime.MinValue;
            }
            set => Preferences.Set(nameof(QuizLastTryDate), value);
        }

        public static int QuizTryCount
        {
            get => Preferences.Get(nameof(QuizTryCount), 0);
            set => Preferences.Set(nameof(QuizTryCount), value);
        }

        /// <summary>
        /// Current is null-checked, so with no user IsGoalkeeper and IsGoalKeeperLocked are false
        /// and IsContratante is true.
        /// </summary>
        public static bool IsGoalkeeper => Current?.AppIsGoalkeeper == true;
        public static bool IsContratante => !User.IsGoalkeeper;
        public static bool IsGoalKeeperLocked => Current?.Goalkeeper?.IsLocked == true;

        /// <summary>
        /// Resets the DateTimeExtensions time zone values before swapping users. currentUser must
        /// not be null, because Current.HasDefaultAddress is read. A user with a default address
        /// gets the fixed zone id; otherwise the user's own TimeZoneId is used, which may be null.
        /// Passing save as true persists Current as JSON in Preferences.
        /// </summary>
        public static void SetCurrent(UserModel currentUser, bool save)
        {
            DateTimeExtensions.CurrentUserIanaTimeZone = "";
            DateTimeExtensions.CurrentUserSystemTimeZone = null;

            Current = currentUser;

            TimeZoneId = Current.HasDefaultAddress
                ? "E. South America Standard Time"
                : Current.TimeZoneId;

            if (save)
                SaveUserData();
        }

        public static UserModel Current { get; private set; }

        public static string CurrentUserJsonData
        {
            get => Preferences.Get(nameof(CurrentUserJsonData), null);
            set => Preferences.Set(nameof(CurrentUserJsonData), value);
        }

        /// <summary>
        /// Serializes with Newtonsoft.Json into CurrentUserJsonData; a null Current is stored as
        /// the text null.
        /// </summary>
        public static void SaveUserData()
        {
            CurrentUserJsonData = JsonConvert.SerializeObject(Current);
        }

        public static Location CurrentLocation { get; set; }

        /// <summary>
        /// True only for a non-null location with neither coordinate exactly 0.0; for example,
        /// latitude 0.0 with longitude -46.6 reports false.
        /// </summary>
        public static bool HasCurrentLocation
        {
            get
            {
                if (CurrentLocation != null)
                    if (!CurrentLocation.Latitude.Equals(0.0))
                        if (!CurrentLocation.Longitude.Equals(0.0))
                            return true;

                return false;
            }
        }

        /// <summary>
        /// Default used until SetCurrent assigns a value.
        /// </summary>
        public static string TimeZoneId { get; set; } = "E. South America Standard Time";
    }

    public static class DeepLink
    {
        /// <summary>
        /// Converts FullLink to a string and applies the HasValue extension; a null link is false.
        /// </summary>
        public static bool HasDeepLink => FullLink != null && FullLink.ToString().HasValue();
        public static Uri FullLink { get; set; }

        public static bool IsProcessingCampaign { get; set; }
        public static bool IsProcessing { get; set; }

        public static void Clear()
        {
            FullLink = null;

            IsProcessing = IsProcessingCampaign = false;
        }
    }

    public static class PushNotification
    {
        /// <summary>
        /// Checks FullLink, not Id, with the HasValue extension.
        /// </summary>
        public static bool HasId => FullLink != null && FullLink.HasValue();
        public static string Id { get; set; }

        public static string FullLink { get; set; }

        public static PushNotificationType Type { get; set; }
        public static bool IsProcessing { get; internal set; }

        public static bool ShouldTestPushNotification { get; set; } = false;

        public static void Clear()
        {
            Type = PushNotificationType.Null;
            Id = "0";
            FullLink = "";
            IsProcessing = false;
        }

        public static Action RequestPermissionIfNeeded { get; set; }
    }

    public static class Backend
    {
        public static string ApiBaseUrl { get; set; }
        public static string ChatApiBaseUrl { get; set; }
    }

    public static class Session
    {
        public static TipModel CurrentTip { get; set; }
        /// <summary>
        /// PushToken defaults to an empty string in Preferences, and SetEnviroment sets it back to
        /// empty on an environment switch.
        /// </summary>
        public static bool HasCurrentDeviceToken => PushToken.HasValue();

        public static string PushToken
        {
            get => Preferences.Default.Get(nameof(PushToken), string.Empty);
            set => Preferences.Default.Set(nameof(PushToken), value);
        }
    }

    public class Platform
    {
        /// <summary>
        /// These compare against Current, which stays at the enum's default value until Initialize
        /// maps the MAUI platform.
        /// </summary>
        public static bool IsIos => Current == DevicePlatform.Ios;
        public static bool IsAndroid => Current == DevicePlatform.Android;
        public static bool IsUwp => Current == DevicePlatform.Uwp;

        public static class Ios
        {
            public static int InsetTop { get; set; }
            public static int InsetBottom { get; set; }
        }

        public static DevicePlatform Current { get; set; }
    }

    public static class ExperimentalFeatures
    {
        public static bool Beta { get; set; } = false;
        public static bool Test { get; internal set; } = false;
    }
}
