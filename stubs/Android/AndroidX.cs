// Stand-in for the AndroidX bindings (Core, AppCompat), which this machine cannot have: only the members the app calls.
using Android.App;
using Android.Content;
using Android.Content.PM;

namespace AndroidX.Core.App
{
    public sealed class NotificationManagerCompat
    {
        readonly NotificationManager _manager;
        NotificationManagerCompat(NotificationManager manager) => _manager = manager;

        public static NotificationManagerCompat From(Context context) => new(NotificationManager.FromContext(context));
        public bool AreNotificationsEnabled() => _manager.AreNotificationsEnabled();
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static Permission CheckSelfPermission(Context context, string permission) =>
            Context.GrantedPermissions.Contains(permission) ? Permission.Granted : Permission.Denied;
    }
}

namespace AndroidX.Core.Graphics
{
    public sealed class Insets(int left, int top, int right, int bottom)
    {
        public int Left { get; } = left;
        public int Top { get; } = top;
        public int Right { get; } = right;
        public int Bottom { get; } = bottom;
    }
}

namespace AndroidX.Core.View
{
    public interface IOnApplyWindowInsetsListener
    {
        WindowInsetsCompat OnApplyWindowInsets(Android.Views.View v, WindowInsetsCompat insets);
    }

    // Insets of the system bars only, the one kind the app asks for.
    public sealed class WindowInsetsCompat(AndroidX.Core.Graphics.Insets systemBars)
    {
        public AndroidX.Core.Graphics.Insets GetInsets(int typeMask) =>
            (typeMask & Type.SystemBars()) != 0 ? systemBars : new(0, 0, 0, 0);

        public static class Type
        {
            public static int SystemBars() => 7;
        }
    }

    public static class ViewCompat
    {
        // The listener is kept on the view, for the host to hand it the window insets.
        public static void SetOnApplyWindowInsetsListener(Android.Views.View view, IOnApplyWindowInsetsListener? listener) =>
            view.InsetsListener = listener;
    }
}

namespace AndroidX.AppCompat.App
{
    // One dialog list for both kinds of AlertDialog: AlertDialog.Builder here is Android.App's.
    public class AlertDialog : Android.App.AlertDialog
    {
        protected AlertDialog() { }
    }
}

namespace AndroidX.AppCompat.Widget
{
    public class AppCompatEditText : Android.Widget.EditText { }
}
