// Stand-in for Prism.Maui's app builder, which this machine cannot get: only the members the app calls.
// UsePrism makes MAUI build its services through Prism (the container answers, then falls back to the
// MS DI services) and create the app's window through Prism (an IWindowCreator): Prism creates the
// Window and runs the CreateWindow delegate, which navigates to the first page.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;
using Prism.Events;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Navigation;

namespace Prism.Modularity
{
    public interface IModuleCatalog { }

    internal class ModuleCatalog : IModuleCatalog { }
}

namespace Prism
{
    public static class PrismAppExtensions
    {
        public static MauiAppBuilder UsePrism(this MauiAppBuilder builder, IContainerExtension container, Action<PrismAppBuilder> configure)
        {
            configure(new PrismAppBuilder(container, builder));
            return builder;
        }
    }

    public sealed class PrismAppBuilder
    {
        private readonly IContainerExtension _container;
        private readonly List<Action<IContainerRegistry>> _registrations = new();
        private readonly ModuleCatalog _moduleCatalog = new();
        private Func<IContainerProvider, INavigationService, Task> _onStart;

        internal PrismAppBuilder(IContainerExtension container, MauiAppBuilder builder)
        {
            _container = container;
            MauiBuilder = builder;
            builder.ConfigureContainer(new ServiceProviderFactory(this));
            builder.Services.AddSingleton<IWindowCreator>(new WindowCreator(this));
        }

        public MauiAppBuilder MauiBuilder { get; }

        public PrismAppBuilder ConfigureLogging(Action<ILoggingBuilder> configure)
        {
            configure(MauiBuilder.Logging);
            return this;
        }

        public PrismAppBuilder ConfigureServices(Action<IServiceCollection> configure)
        {
            configure(MauiBuilder.Services);
            return this;
        }

        /// <summary>
        /// The catalog here has no members and nothing reads it, so the configure delegate can
        /// register no modules, whereas Prism's module catalog lists modules that its module
        /// manager then loads and initializes.
        /// </summary>
        public PrismAppBuilder ConfigureModuleCatalog(Action<IModuleCatalog> configure)
        {
            configure(_moduleCatalog);
            return this;
        }

        /// <summary>Runs when MauiAppBuilder.Build builds the services, after every other builder step.</summary>
        public PrismAppBuilder RegisterTypes(Action<IContainerRegistry> registerTypes)
        {
            _registrations.Add(registerTypes);
            return this;
        }

        /// <summary>Runs when the application creates its window; it navigates to the first page.</summary>
        public PrismAppBuilder CreateWindow(Func<IContainerProvider, INavigationService, Task> onStart)
        {
            _onStart = onStart;
            return this;
        }

        private void Initialize(IServiceProvider services)
        {
            _container.SetServiceProvider(services);
            _container.RegisterInstance(typeof(IContainerProvider), _container);
            _container.RegisterInstance(typeof(IModuleCatalog), _moduleCatalog);
            _container.RegisterSingleton(typeof(IEventAggregator), typeof(EventAggregator));
            _container.RegisterSingleton(typeof(INavigationService), typeof(PageNavigationService));
            ContainerLocator.Container = _container;
            foreach (var registerTypes in _registrations)
                registerTypes(_container);
        }

        private sealed class ServiceProviderFactory(PrismAppBuilder prism) : IServiceProviderFactory<IServiceCollection>
        {
            public IServiceCollection CreateBuilder(IServiceCollection services) => services;

            public IServiceProvider CreateServiceProvider(IServiceCollection containerBuilder)
            {
                var services = containerBuilder.BuildServiceProvider();
                prism.Initialize(services);
                return services;
            }
        }

        private sealed class WindowCreator(PrismAppBuilder prism) : IWindowCreator
        {
            public Window CreateWindow(Application app, IActivationState activationState)
            {
                var window = new Window();
                var navigation = prism._container.Resolve<INavigationService>();
                if (navigation is PageNavigationService pageNavigation)
                    pageNavigation.Window = window;
                prism._onStart?.Invoke(prism._container, navigation)
                    .ContinueWith(t => Console.Error.WriteLine(t.Exception), TaskContinuationOptions.OnlyOnFaulted);
                return window;
            }
        }
    }
}
