/*
 * Configures Sentry error reporting on a MAUI app builder: it picks a DSN by platform, sets
 * sampling, session, release and environment options, and installs two callbacks. BeforeSend drops
 * events whose exception type or message matches cancellation, network, permission or listed
 * message cases, and drops info-level events; the rest get version and build tags.
 * BeforeScreenshotCapture decides per event whether a screenshot is taken. Environment name, trace
 * sampling and screenshots all switch on PrisaviaSettings.IsRunningOnTestEnviroment.
 */
using TordeVo.AppConfig;
using Sentry;
using Sentry.Extensions.Logging;
using Sentry.Maui;

namespace TordeVo.AppBuilders;

public static class ConfigureSentry
{
	private const bool EnableSentryOnDebug = false;
	private const string SentryDsnAndroid = "<SENTRY_DSN_ANDROID>";
	private const string SentryDsnIos = "<SENTRY_DSN_IOS>";

	public static MauiAppBuilder PrisaviaSentry(this MauiAppBuilder builder)
	{
		// Any platform other than Android, iOS included, gets the iOS DSN.
		var sentryDsn = Microsoft.Maui.Devices.DeviceInfo.Current.Platform == Microsoft.Maui.Devices.DevicePlatform.Android
			? SentryDsnAndroid : SentryDsnIos;

		builder.UseSentry(options =>
		{
			options.Dsn = sentryDsn;
			options.MaxBreadcrumbs = 100;
			// Keeps about one error event in five; traces are all kept on the test environment and
			// one in five elsewhere.
			options.SampleRate = 0.2f;
			options.TracesSampleRate = PrisaviaSettings.IsRunningOnTestEnviroment ? 1d : 0.2;
			options.AutoSessionTracking = true;
			options.AutoSessionTrackingInterval = TimeSpan.FromSeconds(10);
			options.AttachStacktrace = true;
			options.AddExceptionFilterForType<TaskCanceledException>();
			options.SendDefaultPii = true;
			options.Release = $"PRISAVIA@{AppInfo.Current.VersionString}+{AppInfo.Current.BuildString}";
			options.Environment = PrisaviaSettings.IsRunningOnTestEnviroment ? "Homologacao" : "Producao";
			options.AttachScreenshot = !PrisaviaSettings.IsRunningOnTestEnviroment;

			options.SetBeforeScreenshotCapture(BeforeScreenshotCapture);
			options.SetBeforeSend(BeforeSend);
		});

		return builder;
	}

	private static bool BeforeScreenshotCapture(SentryEvent @event, SentryHint hint)
	{
		// Events with no exception, such as plain messages, never get a screenshot.
		if (@event.Exception is null) return false;
		var criticalExceptions = new[]
		{
			"ApplicationNotResponding",
            "ANR",
            "NullReferenceException",
            "Segfault",
			"OutOfMemoryException",
			"StackOverflowException",
			"SIGSEGV",
		};

		var exceptionType = @event.Exception.GetType().Name;

		// This is a case-sensitive substring match on the type name, so any type whose name
		// contains an entry matches.
		if (criticalExceptions.Any(ce => exceptionType.Contains(ce))) return true;

		// A message with "500" anywhere in it, such as "status code 500", also gets a screenshot.
		if (@event.Exception.Message is not null
			&& @event.Exception.Message.Contains("500", StringComparison.OrdinalIgnoreCase)) return true;

		return false;
	}

	private static SentryEvent BeforeSend(SentryEvent sentryEvent, SentryHint hint)
	{
		// With no exception, both strings are empty, so the name and message checks below fail and
		// only the level check can drop the event.
		var message = sentryEvent.Exception?.Message ?? string.Empty;
		var exceptionType = sentryEvent.Exception?.GetType().Name ?? string.Empty;

		//PushService - Disconnected devido ao acesso simultaneo a Background Task
		if (exceptionType.Contains("SignalR") ||
			exceptionType.Contains("SocketException") && message.Contains("Operation canceled", StringComparison.OrdinalIgnoreCase) ||
			exceptionType.Contains("InvalidOperationException") && (message.Contains("ConcurrentOperationsNotSupported") || message.Contains("disconnected before invocation result"))) return null;

		if (exceptionType.Contains("TimeZoneException")) return null;

		// The is checks also match subclasses, while the name checks match only that exact type
		// name.
		if (sentryEvent.Exception is TaskCanceledException ||
			sentryEvent.Exception is OperationCanceledException ||
			sentryEvent.Exception is TimeoutException ||
			sentryEvent.Exception?.GetType().Name == "NetworkErrorException" ||
			sentryEvent.Exception?.GetType().Name == "SocketException" ||
			sentryEvent.Exception?.GetType().Name == "WebException" ||
			sentryEvent.Exception?.GetType().Name == "IOException" ||
			sentryEvent.Exception?.Message?.Contains("network", StringComparison.OrdinalIgnoreCase) == true) return null;

		if (sentryEvent.Exception?.GetType().Name == "FeatureNotEnabledException" ||
			sentryEvent.Exception?.GetType().Name == "PermissionException" ||
			sentryEvent.Exception?.Message?.Contains("permission was not granted", StringComparison.OrdinalIgnoreCase) == true) return null;

		string[] networkRelatedMessages = [
			"Tentativa de abrir AlertDialog com um já aberto", "ZERO_RESULTS", "not granted", "timeout", "sem conexão", "no internet", "sem internet", "not connected",
			"A task was canceled", "connection failure", "failed to connect", "no address associated with hostname", "Software caused connection abort", "The connection was stopped before it could be started.",
			"EAI_NODATA", "hostname nor servname provided", "Operation Canceled", "Socket is not connected"];

		// The match is case-insensitive, so "Connection Timeout" matches "timeout".
		if (sentryEvent.Exception?.Message is not null && networkRelatedMessages.Any(msg => sentryEvent.Exception.Message.Contains(msg, StringComparison.OrdinalIgnoreCase))) return null;

		//Ignore info level events
		if (sentryEvent.Level is SentryLevel.Info) return null;

		// Returning null discards the event, so only events that pass every filter get these tags.
		sentryEvent.SetTag("app_version", AppInfo.Current.VersionString);
		sentryEvent.SetTag("build", AppInfo.Current.BuildString);

		return sentryEvent;
	}
}
