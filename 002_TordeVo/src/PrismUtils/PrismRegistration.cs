/*
 * Fills the Prism DryIoc container at app start: platform types first, then static shared
 * instances in PrisaviaSettings, then singletons, transient services, a page behavior, the screen
 * reader and finally routes. SetupInstances both publishes the container globally and resolves
 * from it mid-registration, so the order of calls in OnRegisterTypes matters.
 */
using TordeVo.AppBuilders;
using TordeVo.AppConfig;
using TordeVo.Helpers;
using TordeVo.Interfaces;
using TordeVo.Services;
using TordeVo.Services.ApiConnection;
using TordeVo.Services.ApiConnection.Interfaces;
using TordeVo.Services.Interfaces;
using TordeVo.Services.Implementations;
using DryIoc;
using Microsoft.Maui.Accessibility;
using Prism.Container.DryIoc;
using Prism.Events;
using Prism.Ioc;
using Prism.Navigation;

namespace TordeVo.PrismUtils;

public static class PrismRegistration
{
    public static void OnRegisterTypes(IContainerRegistry containerRegistry)
    {
        //note: os behaviors/platformInitializers devem ser os primeiros que são registrados
        PlatformInitializer.RegisterTypes(containerRegistry);

        // The two Resolve calls inside run immediately, so IEventAggregator and FFImageLoading's
        // ImageService must already be resolvable here; registrations made later in this method
        // cannot help them.
        SetupInstances(containerRegistry);

        // Singletons: one instance per container, shared by every consumer.
        containerRegistry.RegisterSingleton<CultureObserver>();
        containerRegistry.RegisterSingleton<ICepSearch, PrisaviaCepSearch>();

        //register services
        containerRegistry.Register<IApiServices, ApiServices>();
        // Prism's Register is transient, so each resolve of these interfaces builds a new object,
        // unlike the singletons above.
        containerRegistry.Register<IChatApiService, ChatApiService>();
        containerRegistry.Register<IConfigurationService, ConfigurationService>();

        containerRegistry.Register<IUserRegistrationService, UserRegistrationService>();
        containerRegistry.Register<IExistenceCheckService, ExistenceCheckService>();
        containerRegistry.Register<ISupportService, SupportService>();
        containerRegistry.Register<IAppConfigurationManager, AppConfigurationManager>();
        containerRegistry.Register<IBankAccountService, BankAccountService>();
        containerRegistry.Register<IUserPhotoService, UserPhotoService>();
        containerRegistry.Register<IImageOrientationService, ImageOrientationService>();
        containerRegistry.Register<IAppUpdateService, PlayStoreUpdateService>();
        containerRegistry.Register<IReviewService, ReviewService>();
        containerRegistry.Register<IConnectivityService, ConnectivityService>();
        containerRegistry.Register<IReminderNotificationService, ReminderNotificationService>();
        containerRegistry.Register<IPushTokenService, PushTokenService>();
        containerRegistry.Register<IApiHandler, ApiHandler>();
        containerRegistry.Register<ILoadingService, LoadingService>();

        containerRegistry.RegisterPageBehavior<AppPageBehavior>();
        // Hands out the existing platform default object rather than constructing one.
        containerRegistry.RegisterInstance<ISemanticScreenReader>(SemanticScreenReader.Default);

        ConfigureRegisterRoutes.Register(containerRegistry);
    }

    private static void SetupInstances(IContainerRegistry containerRegistry)
    {
        var container = containerRegistry.GetContainer();

        PrisaviaSettings.Instances.Container = container;
        // Built with new rather than resolved, so the container injects nothing into these.
        PrisaviaSettings.Instances.AkavacheService = new AkavacheService();
        PrisaviaSettings.Instances.FacebookEvents = new FacebookEventsImplementation();

        // Resolved once now; the static field keeps that single instance for later callers.
        PrisaviaSettings.Instances.EventAggregator = container.Resolve<IEventAggregator>();
        PrisaviaSettings.Instances.ImageServiceInstance = container.Resolve<FFImageLoading.ImageService>();
    }
}
