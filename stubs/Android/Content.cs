// Stand-in for Mono.Android's Android.Content, Android.Net, Android.Media and Android.Manifest types, which this
// machine cannot have: only the members the app calls.
using System;
using System.Collections.Generic;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string NotificationService = "notification";

        // Permissions the user granted; the host sets them, as the system's permission dialog would.
        public static HashSet<string> GrantedPermissions { get; } = new();

        // Every intent the app asked the system to start, in order.
        public static List<Intent> StartedActivities { get; } = new();

        /// <summary>
        /// Taken from the assembly name, lowercased, where Android returns the package name set in
        /// the app's manifest.
        /// </summary>
        public virtual string PackageName => GetType().Assembly.GetName().Name!.ToLowerInvariant();

        /// <summary>
        /// Only the notification service is known here, and any other name gives null, where
        /// Android returns the matching system service.
        /// </summary>
        public Java.Lang.Object? GetSystemService(string name) =>
            name == NotificationService ? Android.App.NotificationManager.FromContext(this) : null;

        /// <summary>
        /// The intent is only recorded. Nothing is launched, and no ActivityNotFoundException is
        /// thrown when no app would handle it, as Android does.
        /// </summary>
        public void StartActivity(Intent intent) => StartedActivities.Add(intent);
    }

    public class Intent(string? action) : Java.Lang.Object
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionLocaleChanged = "android.intent.action.LOCALE_CHANGED";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";

        readonly Dictionary<string, string?> _extras = new();

        public string? Action { get; } = action;
        public Android.Net.Uri? Data { get; set; }
        public string? DataString => Data?.ToString();

        public Intent PutExtra(string name, string? value)
        {
            _extras[name] = value;
            return this;
        }

        public string? GetStringExtra(string name) => _extras.GetValueOrDefault(name);
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context? context, Intent? intent);
    }

    public static class ContentResolver
    {
        public const string SchemeAndroidResource = "android.resource";
    }

    public class DialogClickEventArgs(int which) : EventArgs
    {
        public int Which { get; } = which;
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges { Orientation = 0x80, ScreenSize = 0x400 }

    public enum LaunchMode { SingleTop = 1 }

    public enum Permission { Denied = -1, Granted = 0 }
}

namespace Android.Content.Res
{
    public class ColorStateList : Java.Lang.Object
    {
        public int DefaultColor { get; private init; }
        public static ColorStateList ValueOf(Android.Graphics.Color color) => new() { DefaultColor = color.ToArgb() };
    }

    public class Resources : Java.Lang.Object
    {
        public class Theme : Java.Lang.Object
        {
            // The styles applied, latest last.
            public List<int> AppliedStyles { get; } = new();
            /// <summary>
            /// The force flag is ignored and only the id is recorded. On Android, force decides
            /// whether the style overwrites attributes the theme already has.
            /// </summary>
            public void ApplyStyle(int resId, bool force) => AppliedStyles.Add(resId);
        }
    }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string PostNotifications = "android.permission.POST_NOTIFICATIONS";
        }
    }
}

namespace Android.Net
{
    public sealed class Uri : Java.Lang.Object
    {
        readonly string _text;
        Uri(string text) => _text = text;
        public static Uri Parse(string uriString) => new(uriString);
        public override string ToString() => _text;
    }
}

namespace Android.Media
{
    public enum AudioContentType { Sonification = 4 }
    public enum AudioUsageKind { Notification = 5 }

    public sealed class AudioAttributes : Java.Lang.Object
    {
        public AudioContentType ContentType { get; private init; }
        public AudioUsageKind Usage { get; private init; }

        public class Builder
        {
            AudioContentType _contentType;
            AudioUsageKind _usage;
            public Builder SetContentType(AudioContentType contentType) { _contentType = contentType; return this; }
            public Builder SetUsage(AudioUsageKind usage) { _usage = usage; return this; }
            public AudioAttributes Build() => new() { ContentType = _contentType, Usage = _usage };
        }
    }
}
