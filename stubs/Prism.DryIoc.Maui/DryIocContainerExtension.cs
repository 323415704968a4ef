// Stand-in for the Prism.DryIoc.Maui package, which this machine cannot get: only the members the app
// calls. Prism's container contract over a DryIoc container.
using Microsoft.Maui.Hosting;
using Prism.DryIoc;
using Prism.Ioc;

namespace Prism.DryIoc
{
    public class DryIocContainerExtension : IContainerExtension<global::DryIoc.IContainer>
    {
        private readonly global::DryIoc.Container _container = new();

        public global::DryIoc.IContainer Instance => _container;

        public void SetServiceProvider(IServiceProvider services) => _container.FallbackServices = services;

        /// <summary>
        /// Errors come straight from the DryIoc container here, whereas Prism's own extension wraps
        /// them in ContainerResolutionException.
        /// </summary>
        public object Resolve(Type type) => _container.Resolve(type);

        public IContainerRegistry Register(Type from, Type to)
        {
            _container.Register(from, to);
            return this;
        }

        public IContainerRegistry RegisterSingleton(Type from, Type to)
        {
            _container.Register(from, to, singleton: true);
            return this;
        }

        public IContainerRegistry RegisterInstance(Type type, object instance)
        {
            _container.RegisterInstance(type, instance);
            return this;
        }
    }
}

namespace Prism.Container.DryIoc
{
    public static class ContainerRegistryExtensions
    {
        public static global::DryIoc.IContainer GetContainer(this IContainerRegistry registry) =>
            ((IContainerExtension<global::DryIoc.IContainer>)registry).Instance;
    }
}

namespace Prism
{
    public static class PrismDryIocExtensions
    {
        public static MauiAppBuilder UsePrism(this MauiAppBuilder builder, Action<PrismAppBuilder> configure) =>
            builder.UsePrism(new DryIocContainerExtension(), configure);
    }
}
