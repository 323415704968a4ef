// Stand-in for the Android parts of .NET MAUI (MauiApplication, MauiAppCompatActivity, the Android lifecycle
// events, Platform.CurrentActivity/AppContext, Color.ToAndroid), which this machine cannot have: only the members
// the app calls.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.LifecycleEvents;

namespace Microsoft.Maui
{
    public abstract class MauiApplication : Android.App.Application, IPlatformApplication
    {
        /// <summary>
        /// The handle and ownership arguments are ignored; the real MauiApplication passes them on
        /// to Android.App.Application.
        /// </summary>
        protected MauiApplication(IntPtr handle, JniHandleOwnership ownership) => Current = this;

        public static MauiApplication Current { get; private set; } = null!;
        public IServiceProvider Services { get; private set; } = null!;
        public IApplication Application { get; private set; } = null!;

        protected abstract MauiApp CreateMauiApp();

        // Builds the app and resolves its Application, as the Android process start does.
        public override void OnCreate()
        {
            IPlatformApplication.Current = this;
            Services = CreateMauiApp().Services;
            Application = Services.GetRequiredService<IApplication>();
            base.OnCreate();
        }
    }

    public class MauiAppCompatActivity : Activity
    {
        // Runs the OnCreate lifecycle events, then creates the app's window.
        protected internal override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            ApplicationModel.AndroidPlatform.Activity = this;
            var services = IPlatformApplication.Current!.Services;
            foreach (var del in Events<AndroidLifecycle.OnCreate>(nameof(AndroidLifecycle.OnCreate)))
                del(this, savedInstanceState);
            IPlatformApplication.Current.Application.CreateWindow(new ActivationState(new MauiContext(services)));
        }

        protected internal override void OnNewIntent(Intent? intent)
        {
            base.OnNewIntent(intent);
            foreach (var del in Events<AndroidLifecycle.OnNewIntent>(nameof(AndroidLifecycle.OnNewIntent)))
                del(this, intent);
        }

        static IEnumerable<TDelegate> Events<TDelegate>(string name) where TDelegate : Delegate =>
            IPlatformApplication.Current?.Services.GetService<ILifecycleEventService>()?.GetEventDelegates<TDelegate>(name) ?? [];
    }
}

namespace Microsoft.Maui.ApplicationModel
{
    public static class AndroidPlatform
    {
        internal static Activity? Activity;

        extension(Platform)
        {
            public static Activity? CurrentActivity => Activity;
            public static Context AppContext => global::Android.App.Application.Context;
        }
    }
}

namespace Microsoft.Maui.LifecycleEvents
{
    public interface IAndroidLifecycleBuilder : ILifecycleBuilder { }

    public static class AndroidLifecycle
    {
        public delegate void OnCreate(Activity activity, Bundle? savedInstanceState);
        public delegate void OnNewIntent(Activity activity, Intent? intent);
    }

    public static class AndroidLifecycleExtensions
    {
        public static ILifecycleBuilder AddAndroid(this ILifecycleBuilder builder, Action<IAndroidLifecycleBuilder> configureDelegate)
        {
            configureDelegate(new AndroidLifecycleBuilder(builder));
            return builder;
        }

        public static IAndroidLifecycleBuilder OnCreate(this IAndroidLifecycleBuilder lifecycle, AndroidLifecycle.OnCreate del) =>
            lifecycle.Add(nameof(AndroidLifecycle.OnCreate), del);

        public static IAndroidLifecycleBuilder OnNewIntent(this IAndroidLifecycleBuilder lifecycle, AndroidLifecycle.OnNewIntent del) =>
            lifecycle.Add(nameof(AndroidLifecycle.OnNewIntent), del);

        static IAndroidLifecycleBuilder Add<TDelegate>(this IAndroidLifecycleBuilder lifecycle, string name, TDelegate del) where TDelegate : Delegate
        {
            lifecycle.AddEvent(name, del);
            return lifecycle;
        }

        sealed class AndroidLifecycleBuilder(ILifecycleBuilder builder) : IAndroidLifecycleBuilder
        {
            public void AddEvent<TDelegate>(string eventName, TDelegate action) where TDelegate : Delegate => builder.AddEvent(eventName, action);
        }
    }
}

namespace Microsoft.Maui.Controls.Compatibility.Platform.Android
{
    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Microsoft.Maui.Graphics.Color color) => new(color.ToInt());
    }
}
