// Stand-in for the Sentry.Maui package, which this machine cannot get: only the members the app calls.
// UseSentry hands the options on to the served Sentry SDK (SentrySdk.Init) when they name a DSN; with
// no DSN (or the placeholder the app ships) Sentry stays disabled. There is no screen to capture.
using Sentry.Extensions.Logging;

namespace Sentry.Maui
{
    public class SentryMauiOptions : SentryHostOptions
    {
        public bool AttachScreenshot { get; set; }

        internal Func<SentryEvent, SentryHint, bool>? BeforeScreenshotCapture { get; private set; }

        public void SetBeforeScreenshotCapture(Func<SentryEvent, SentryHint, bool> beforeCapture) => BeforeScreenshotCapture = beforeCapture;
    }
}

namespace Microsoft.Maui.Hosting
{
    public static class SentryMauiAppBuilderExtensions
    {
        public static MauiAppBuilder UseSentry(this MauiAppBuilder builder, Action<Sentry.Maui.SentryMauiOptions> configureOptions)
        {
            var options = new Sentry.Maui.SentryMauiOptions();
            configureOptions(options);
            if (Uri.TryCreate(options.Dsn, UriKind.Absolute, out _))
                Sentry.SentrySdk.Init(options);
            return builder;
        }
    }
}
