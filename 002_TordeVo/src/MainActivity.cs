/*
 * Hosts the MAUI app on Android as the launcher activity and sets up push notifications around it.
 * On creation it applies the base theme, passes the launching intent to Firebase Cloud Messaging
 * and builds four notification channels on Android 8.0 and later. It then checks each channel and
 * shows a dialog linking to the channel's system settings when the channel is turned off or, for
 * convocations, can no longer pop up. It also installs the push-permission request used by shared
 * code, whose outcome always comes back as a bool message under the "PushPermissionResult" token,
 * either at once or from OnRequestPermissionsResult. Later intents reach Firebase through
 * OnNewIntent, and the Back key is routed to the BackButtonPressed event.
 */
using System;
using Akavache;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Color = Android.Graphics.Color;
using Android.Media;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Messaging.Messages;
using TordeVo.AppConfig;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Maps.Handlers;
using Plugin.Firebase.CloudMessaging;

namespace TordeVo
{
    /// <summary>
    /// SingleTop launch mode means an intent aimed at an already running top instance arrives in
    /// OnNewIntent instead of creating a new activity; the intent filter lets verified https App
    /// Links for the declared host open this activity.
    /// </summary>
    [Activity(
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation,
        Theme = "@style/Maui.SplashTheme", MainLauncher = true,
        LaunchMode = LaunchMode.SingleTop, AlwaysRetainTaskState = true)]
    [IntentFilter(new[] { Android.Content.Intent.ActionView },
        Categories = new[] { Android.Content.Intent.CategoryDefault, Android.Content.Intent.CategoryBrowsable },
        DataScheme = "https", DataHost = "links.example",
        AutoVerify = true
    )]
    public class MainActivity : MauiAppCompatActivity
    {
        // Raised for every Back key press in place of the default back handling; when nothing is
        // subscribed, Back does nothing.
        public static event EventHandler BackButtonPressed;
        // Tags the notification permission request so OnRequestPermissionsResult can tell its
        // result apart from other requests.
        private const int PUSH_NOTIFICATION_REQUEST_CODE = 6971264;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Applies AppThemeBase to the activity theme before base.OnCreate builds the view;
            // with force set to false, attributes already defined by the current theme are kept.
            Theme?.ApplyStyle(Resource.Style.AppThemeBase, false);

            // Passes the launching intent to Firebase so a notification tap that cold-started the
            // app is handled; taps while the app is running arrive through OnNewIntent instead.
            FirebaseCloudMessagingImplementation.OnNewIntent(Intent);

            base.OnCreate(savedInstanceState);

            // Notification channels exist only from Android 8.0 (API 26), hence the version gate.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                CreateChannels("OtherChannel", "Outras", NotificationImportance.Default, "default");
                CreateChannels("ConvocationChannel", "Convocações", NotificationImportance.Max, "apito");
                CreateChannels("ChatChannel", "Chat", NotificationImportance.Default, "pop");
                CreateChannels("NotificationChannel", "Notificações", NotificationImportance.Low, "default");
            }

            // Each check returns early below Android 8.0 or when the channel is missing, and each
            // may show its own dialog, so one launch can show more than one.
            CheckNotificationChannelStatus("OtherChannel");
            CheckNotificationChannelStatus("ConvocationChannel");
            CheckNotificationChannelStatus("ChatChannel");
            CheckNotificationChannelStatus("NotificationChannel");

            // Shared code calls this delegate to ask for notification permission; when permission
            // is already granted it answers true at once, otherwise the system prompt's answer is
            // sent later from OnRequestPermissionsResult with the same token.
            PrisaviaSettings.PushNotification.RequestPermissionIfNeeded = () =>
            {
                var granted = ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.PostNotifications) ==
                              Android.Content.PM.Permission.Granted;
                if (!granted)
                {
                    RequestPermissions(new[] { Android.Manifest.Permission.PostNotifications },
                        PUSH_NOTIFICATION_REQUEST_CODE);
                }
                else
                {
                    WeakReferenceMessenger.Default.Send(new ValueChangedMessage<bool>(true), "PushPermissionResult");
                }
            };


            MapHandler.Bundle = savedInstanceState;
            Window.SetStatusBarColor(Color.ParseColor("#000000"));
        }

        // Creates one channel with the given importance, lights and vibration on, and an optional
        // custom sound; the convocation channel also gets its own vibration pattern.
        void CreateChannels(string channelId, string channelName, NotificationImportance importance,
            string? soundName)
        {
            var notificationManager = NotificationManager.FromContext(this);

            // A channel already registered under this id is deleted first, and the channel is then
            // created again from the values below.
            if (notificationManager.GetNotificationChannel(channelId) is not null)
            {
                notificationManager.DeleteNotificationChannel(channelId);
            }

            var channel = new NotificationChannel(channelId, channelName, importance)
            {
                Description = $"Canal para {channelName}"
            };

            // A null, blank or "default" sound name skips SetSound, leaving the channel with the
            // platform's default notification sound.
            if (!string.IsNullOrWhiteSpace(soundName) && soundName != "default")
            {
                // The URI points at a file in res/raw named by soundName, for example raw/pop for
                // the chat channel.
                if (Android.Net.Uri.Parse($"{ContentResolver.SchemeAndroidResource}://{PackageName}/raw/{soundName}") is
                    { } soundUri)
                {
                    var audioAttributes = new AudioAttributes.Builder()
                        .SetContentType(AudioContentType.Sonification)
                        .SetUsage(AudioUsageKind.Notification)
                        .Build();
                    channel.SetSound(soundUri, audioAttributes);
                }
            }

            channel.EnableLights(true);
            channel.EnableVibration(true);

            if (channelId == "ConvocationChannel")
            {
                // Values are milliseconds alternating wait and vibrate: wait 100, vibrate 200,
                // wait 300, vibrate 400, wait 500, vibrate 500.
                channel.SetVibrationPattern(new long[] { 100, 200, 300, 400, 500, 500 });
            }

            notificationManager.CreateNotificationChannel(channel);

            FirebaseCloudMessagingImplementation.ChannelId = channelId;
        }

        // With SingleTop launch mode, intents for the running activity arrive here, including
        // notification taps, and are forwarded to Firebase.
        protected override void OnNewIntent(Intent? intent)
        {
            base.OnNewIntent(intent);
            FirebaseCloudMessagingImplementation.OnNewIntent(intent);
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions,
            Android.Content.PM.Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            // Only the notification request is handled here.
            if (requestCode != PUSH_NOTIFICATION_REQUEST_CODE) return;

            // An empty grant array, as when the request is interrupted, counts as denied.
            var granted = grantResults.Length > 0 && grantResults[0] == Android.Content.PM.Permission.Granted;
            WeakReferenceMessenger.Default.Send(new ValueChangedMessage<bool>(granted), "PushPermissionResult");
        }


        // Consumes only the Back key, returning true so the default back navigation does not run;
        // every other key takes the base path.
        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            if (keyCode != Keycode.Back) return base.OnKeyDown(keyCode, e);

            BackButtonPressed?.Invoke(this, EventArgs.Empty);
            return true;
        }

        // channelName is used as the channel id here and in the dialogs.
        private void CheckNotificationChannelStatus(string channelName)
        {
            if (Build.VERSION.SdkInt < BuildVersionCodes.O) return;

            var notificationManager = GetSystemService(NotificationService) as NotificationManager;
            var channel = notificationManager?.GetNotificationChannel(channelName);

            if (channel == null)
            {
                return;
            }

            // None means the user blocked the channel; for ConvocationChannel, created at Max, any
            // importance below High means heads-up pop-ups are off.
            if (channel.Importance == NotificationImportance.None)
            {
                // Alerta apenas se o canal for desativado completamente
                ShowChannelDisabledDialog(channelName);
            }
            else if (channelName == "ConvocationChannel" && (channel.Importance < NotificationImportance.High))
            {
                // Informa que o canal está ativado mas com pop-up desativado
                ShowHeadsUpDisabledDialog(channelName);
            }
        }

        // Builds a two-button alert whose positive button opens the system notification settings
        // for this app and channel; the negative button only closes the dialog.
        private void ShowNotificationDialog(string title, string message, string channelName)
        {
            var builder = new AlertDialog.Builder(this);
            builder.SetTitle(title);
            builder.SetMessage(message);
            builder.SetPositiveButton("CONFIGURAÇÕES", (senderAlert, args) =>
            {
                var intent = new Intent("android.settings.APP_NOTIFICATION_SETTINGS");
                intent.PutExtra("android.provider.extra.APP_PACKAGE", PackageName);
                intent.PutExtra("android.provider.extra.CHANNEL_ID", channelName);
                StartActivity(intent);
            });
            builder.SetNegativeButton("CANCELAR", (senderAlert, args) => { });
            var dialog = builder.Create();
            dialog.Show();

            // Buttons are fetched after Show because AlertDialog creates them only then; the null
            // checks keep the default colours if a button is absent.
            var positiveButton = dialog.GetButton((int)DialogButtonType.Positive);
            var negativeButton = dialog.GetButton((int)DialogButtonType.Negative);
            if (positiveButton != null)
                positiveButton.SetTextColor(Color.ParseColor("#4CAF50"));

            if (negativeButton != null)
                negativeButton.SetTextColor(Color.ParseColor("#F44336"));
        }

        private void ShowChannelDisabledDialog(string channelName)
        {
            // Only the convocation and chat labels end with a comma, giving for example "As
            // notificações de Chat, estão desativadas..."; other channels get the plain label.
            var channelLabel = channelName switch
            {
                "ConvocationChannel" => "As notificações de Convocação,",
                "ChatChannel" => "As notificações de Chat,",
                _ => "As notificações"
            };
            ShowNotificationDialog(
                "Notificações desativadas",
                $"{channelLabel} estão desativadas. Vá até as configurações do sistema e reative!",
                channelName);
        }

        // Used only for ConvocationChannel, so the message names that channel directly.
        private void ShowHeadsUpDisabledDialog(string channelName)
        {
            ShowNotificationDialog(
                "Notificações flutuantes desativadas",
                "As notificações de Convocação estão ativadas mas não irão aparecer como alerta flutuante (na parte superior da tela). Reative nas configurações do sistema!",
                channelName
            );
        }
    }
}
