// Stand-in for Mono.Android's Android.App, Android.OS, Android.Runtime and Android.Util types, which this machine
// cannot have: only the members the app calls. The host plays the system: it creates the application and the
// activity, calls them through Instrumentation, and reads back what they asked for (dialogs shown, channels,
// activities started, permission requests).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public class Application : Context
    {
        public Application() => Context = this;

        public static Context Context { get; private set; } = null!;

        public virtual void OnCreate() { }
    }

    public class Activity : Context
    {
        public Intent? Intent { get; set; }
        public Resources.Theme Theme { get; } = new();
        public Window Window { get; } = new();

        // Each RequestPermissions call, for the host to answer through OnRequestPermissionsResult.
        public List<(string[] Permissions, int RequestCode)> PermissionRequests { get; } = new();

        protected internal virtual void OnCreate(Bundle? savedInstanceState) { }
        protected internal virtual void OnNewIntent(Intent? intent) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e) => false;
        /// <summary>
        /// Nothing is shown to the user and no answer comes back from here; on Android the system
        /// prompts the user and then calls OnRequestPermissionsResult itself.
        /// </summary>
        public void RequestPermissions(string[] permissions, int requestCode) => PermissionRequests.Add((permissions, requestCode));
    }

    // The system's calls into an activity, made by the host.
    public class Instrumentation
    {
        public void CallActivityOnCreate(Activity activity, Bundle? icicle) => activity.OnCreate(icicle);
        public void CallActivityOnNewIntent(Activity activity, Intent? intent) => activity.OnNewIntent(intent);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public ConfigChanges ConfigurationChanges { get; set; }
        public string? Theme { get; set; }
        public bool MainLauncher { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public bool AlwaysRetainTaskState { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute(string[] actions) : Attribute
    {
        public string[] Actions { get; } = actions;
        public string[]? Categories { get; set; }
        public string? DataScheme { get; set; }
        public string? DataHost { get; set; }
        public bool AutoVerify { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; }
        public bool Exported { get; set; }
    }

    public enum DialogButtonType { Positive = -1, Negative = -2 }

    public class AlertDialog : Java.Lang.Object
    {
        // The dialogs on screen, oldest first; a button's PerformClick runs its handler and closes the dialog.
        public static List<AlertDialog> Showing { get; } = new();

        readonly Dictionary<int, Button> _buttons = new();
        public string? Title { get; private set; }
        public string? Message { get; private set; }
        public bool Cancelable { get; private set; } = true;

        protected AlertDialog() { }

        public void SetTitle(string? title) => Title = title;
        public void SetMessage(string? message) => Message = message;
        public void SetCancelable(bool cancelable) => Cancelable = cancelable;

        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs>? handler) =>
            _buttons[whichButton] = new Button(text, () =>
            {
                handler?.Invoke(this, new DialogClickEventArgs(whichButton));
                Dismiss();
            });

        // As on a phone, the buttons exist only once the dialog is shown.
        public Button? GetButton(int whichButton) => Showing.Contains(this) ? _buttons.GetValueOrDefault(whichButton) : null;
        public IEnumerable<Button> Buttons => _buttons.Values;

        public void Show()
        {
            if (!Showing.Contains(this)) Showing.Add(this);
        }

        public void Dismiss() => Showing.Remove(this);

        /// <summary>
        /// The context is not used here; on Android the builder takes the dialog's theme from it.
        /// </summary>
        public class Builder(Context context)
        {
            readonly AlertDialog _dialog = new();

            public Builder SetTitle(string title) { _dialog.SetTitle(title); return this; }
            public Builder SetMessage(string message) { _dialog.SetMessage(message); return this; }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                _dialog.SetButton((int)DialogButtonType.Positive, text, handler);
                return this;
            }

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                _dialog.SetButton((int)DialogButtonType.Negative, text, handler);
                return this;
            }

            /// <summary>
            /// Every Create hands back the one dialog this builder holds, so later builder calls
            /// still change it; Android's Create makes a new dialog each time.
            /// </summary>
            public AlertDialog Create() => _dialog;
        }
    }

    public enum NotificationImportance { None = 0, Low = 2, Default = 3, High = 4, Max = 5 }

    public class NotificationChannel(string id, string name, NotificationImportance importance) : Java.Lang.Object
    {
        public string Id { get; } = id;
        public string Name { get; } = name;
        public string? Description { get; set; }
        // The user may change it in the system settings: the host sets it to play that part.
        public NotificationImportance Importance { get; set; } = importance;
        public Android.Net.Uri? Sound { get; private set; }
        public Android.Media.AudioAttributes? AudioAttributes { get; private set; }
        public bool LightsEnabled { get; private set; }
        public bool VibrationEnabled { get; private set; }
        public long[]? VibrationPattern { get; private set; }

        public void SetSound(Android.Net.Uri? sound, Android.Media.AudioAttributes? audioAttributes)
        {
            Sound = sound;
            AudioAttributes = audioAttributes;
        }

        public void EnableLights(bool lights) => LightsEnabled = lights;
        public void EnableVibration(bool vibration) => VibrationEnabled = vibration;
        public void SetVibrationPattern(long[]? pattern) => VibrationPattern = pattern;
    }

    public class NotificationManager : Java.Lang.Object
    {
        static readonly NotificationManager Instance = new();
        readonly Dictionary<string, NotificationChannel> _channels = new();
        readonly Dictionary<string, NotificationChannel> _deleted = new();

        public static NotificationManager FromContext(Context context) => Instance;

        public IList<NotificationChannel> NotificationChannels => new List<NotificationChannel>(_channels.Values);

        public NotificationChannel? GetNotificationChannel(string channelId) => _channels.GetValueOrDefault(channelId);

        // As on Android, a deleted channel created again under the same id comes back with its old settings.
        public void CreateNotificationChannel(NotificationChannel channel)
        {
            // An id already present is left untouched here, while Android would still take the new
            // channel's name and description.
            if (_channels.ContainsKey(channel.Id)) return;
            _channels[channel.Id] = _deleted.Remove(channel.Id, out var old) ? old : channel;
        }

        public void DeleteNotificationChannel(string channelId)
        {
            if (_channels.Remove(channelId, out var channel)) _deleted[channelId] = channel;
        }

        // From Android 13 on, an app may post notifications only with the POST_NOTIFICATIONS permission.
        public bool AreNotificationsEnabled() => Build.VERSION.SdkInt < (BuildVersionCodes)33
            || Context.GrantedPermissions.Contains(Manifest.Permission.PostNotifications);
    }
}

namespace Android.OS
{
    public sealed class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object?> _values = new();
        public void PutInt(string? key, int value) => _values[key ?? ""] = value;
        public void PutString(string? key, string? value) => _values[key ?? ""] = value;
    }

    public enum BuildVersionCodes { O = 26 }

    public static class Build
    {
        public static class VERSION
        {
            // The Android version the host plays; Android 14 unless it sets another.
            public static BuildVersionCodes SdkInt { get; set; } = (BuildVersionCodes)34;
        }
    }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0 }
}

namespace Android.Util
{
    // Logcat: the host's standard error.
    public static class Log
    {
        /// <summary>
        /// These return nothing, where Android's Log.Info, Warn and Error return the number of
        /// bytes written.
        /// </summary>
        public static void Info(string tag, string msg) => Console.Error.WriteLine($"I/{tag}: {msg}");
        public static void Warn(string tag, string msg) => Console.Error.WriteLine($"W/{tag}: {msg}");
        public static void Error(string tag, string msg) => Console.Error.WriteLine($"E/{tag}: {msg}");
    }
}
