/*
 * Builds the MAUI app in one fluent chain on the builder, adding Prism, notifications, image
 * loading, SkiaSharp, maps, the App type, the app's own font, Sentry, handler, Firebase and
 * logging setup, popups, then localization before Build returns the finished MauiApp.
 */
using FFImageLoading.Maui;
using TordeVo.Resources.Languages;
using LocalizationResourceManager.Maui;
using Mopups.Hosting;
using Plugin.LocalNotification;
using Prism;
using Prism.DryIoc;
using SkiaSharp.Views.Maui.Controls.Hosting;
using TordeVo.AppBuilders;


namespace TordeVo;
public static partial class MauiProgram
{
	public static MauiApp Build() => MauiApp.CreateBuilder().UsePrism(AppBuilders.ConfigurePrism.PrisaviaPrism)
									   .UseLocalNotification()
									   .UseFFImageLoading()
									   .UseSkiaSharp()
									   .UseMauiMaps()
									   .UseMauiApp<App>()
									   .PrisaviaFonts()
									   .PrisaviaSentry()
									   .PrisaviaHandlers()
									   .PrisaviaFirebase()
									   .PrisaviaBuilder()
									   .PrisaviaDebugLogging()
									   .PrisaviaLocalNotifications()
									   .ConfigureMopups()
									   .UseLocalizationResourceManager(settings =>
									   {
										   // Strings are looked up through the generated
										   // AppResources resource manager.
										   settings.AddResource(AppResources.ResourceManager);
										   // Restores the culture saved from the last run instead
										   // of starting from the default.
										   settings.RestoreLatestCulture(true);
									   })
									   .Build();
}
