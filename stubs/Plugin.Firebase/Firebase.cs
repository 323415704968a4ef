// Stand-in for the Plugin.Firebase package, which this machine cannot get: only the members the app calls.
// There is no Firebase here: initialisation is noted, the messaging token is made on the device, and messages
// reach the phone through PhoneHost's push action.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Plugin.Firebase.Core.Platforms.Android;

namespace Plugin.Firebase.Core.Platforms.Android
{
    public static class CrossFirebase
    {
        internal static bool IsInitialized { get; private set; }

        public static void Initialize(Activity activity) => IsInitialized = true;
    }
}

namespace Plugin.Firebase.Analytics
{
    public interface IFirebaseAnalytics { }

    public sealed class FirebaseAnalyticsImplementation : IFirebaseAnalytics
    {
        public static void Initialize(Activity activity) { }
    }

    public static class CrossFirebaseAnalytics
    {
        public static IFirebaseAnalytics Current { get; } = new FirebaseAnalyticsImplementation();
    }
}

namespace Plugin.Firebase.CloudMessaging
{
    public interface IFirebaseCloudMessaging
    {
        Task CheckIfValidAsync();
        Task<string> GetTokenAsync();

        /// <summary>A message from Firebase has reached the phone.</summary>
        event EventHandler<FCMNotificationReceivedEventArgs> NotificationReceived;
    }

    public sealed class FCMNotification
    {
        public string? Title { get; init; }
        public string? Body { get; init; }
        public IDictionary<string, string> Data { get; init; } = new Dictionary<string, string>();
    }

    public sealed class FCMNotificationReceivedEventArgs(FCMNotification notification) : EventArgs
    {
        public FCMNotification Notification { get; } = notification;
    }

    public sealed class FirebaseCloudMessagingImplementation : IFirebaseCloudMessaging
    {
        // One token for the life of the app's process, like a device registration.
        readonly Lazy<string> _token = new(() => Convert.ToBase64String(RandomNumberGenerator.GetBytes(105))
            .TrimEnd('=').Replace('+', '-').Replace('/', '_'));

        // The channel that notifications from Firebase are posted to.
        public static string? ChannelId { get; set; }

        // A notification tap reaches the app here; the app listens for no tapped-notification event, so none is raised.
        public static void OnNewIntent(Intent? intent) { }

        public event EventHandler<FCMNotificationReceivedEventArgs>? NotificationReceived;

        // The notifications posted for the messages received, with their channel, for the host to show.
        public static List<(string? Channel, FCMNotification Notification)> Posted { get; } = new();

        /// <summary>The phone receiving a Firebase message (PhoneHost's push action): it is posted on ChannelId and the app is told of it.</summary>
        public void Receive(FCMNotification notification)
        {
            lock (Posted) Posted.Add((ChannelId, notification));
            NotificationReceived?.Invoke(this, new FCMNotificationReceivedEventArgs(notification));
        }

        public Task CheckIfValidAsync() => CrossFirebase.IsInitialized
            ? Task.CompletedTask
            : Task.FromException(new InvalidOperationException("Default FirebaseApp is not initialized in this process."));

        public async Task<string> GetTokenAsync()
        {
            await CheckIfValidAsync();
            return _token.Value;
        }
    }

    public static class CrossFirebaseCloudMessaging
    {
        public static IFirebaseCloudMessaging Current { get; } = new FirebaseCloudMessagingImplementation();
    }
}
