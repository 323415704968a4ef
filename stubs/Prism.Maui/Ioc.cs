// Stand-in for the Prism.Maui package, which this machine cannot get: only the members the app calls.
// The container contract (the DryIoc-backed implementation lives in Prism.DryIoc.Maui) and the
// registration forms the app uses, including pages for navigation and page behaviors.
using Microsoft.Maui.Controls;
using Prism.Navigation;

namespace Prism.Ioc;

public interface IContainerProvider
{
    object Resolve(Type type);
}

public interface IContainerRegistry
{
    IContainerRegistry Register(Type from, Type to);
    IContainerRegistry RegisterSingleton(Type from, Type to);
    IContainerRegistry RegisterInstance(Type type, object instance);
}

public interface IContainerExtension : IContainerProvider, IContainerRegistry
{
    /// <summary>Services not registered in the container are asked of this provider (MS DI).</summary>
    void SetServiceProvider(IServiceProvider services);
}

public interface IContainerExtension<out TContainer> : IContainerExtension
{
    TContainer Instance { get; }
}

public static class ContainerLocator
{
    public static IContainerProvider Container { get; internal set; }
}

public static class ContainerExtensions
{
    public static T Resolve<T>(this IContainerProvider provider) => (T)provider.Resolve(typeof(T));

    public static IContainerRegistry Register<TFrom, TTo>(this IContainerRegistry registry) where TTo : TFrom =>
        registry.Register(typeof(TFrom), typeof(TTo));

    public static IContainerRegistry Register<T>(this IContainerRegistry registry) => registry.Register(typeof(T), typeof(T));

    public static IContainerRegistry RegisterSingleton<T>(this IContainerRegistry registry) =>
        registry.RegisterSingleton(typeof(T), typeof(T));

    public static IContainerRegistry RegisterSingleton<TFrom, TTo>(this IContainerRegistry registry) where TTo : TFrom =>
        registry.RegisterSingleton(typeof(TFrom), typeof(TTo));

    public static IContainerRegistry RegisterInstance<T>(this IContainerRegistry registry, T instance) =>
        registry.RegisterInstance(typeof(T), instance);

    /// <summary>Registers the view under <paramref name="name"/> (its type name by default); the view
    /// model is then bound by naming convention.</summary>
    public static IContainerRegistry RegisterForNavigation<TView>(this IContainerRegistry registry, string name = null) =>
        RegisterForNavigation(registry, typeof(TView), null, name);

    public static IContainerRegistry RegisterForNavigation<TView, TViewModel>(this IContainerRegistry registry, string name = null) =>
        RegisterForNavigation(registry, typeof(TView), typeof(TViewModel), name);

    private static IContainerRegistry RegisterForNavigation(IContainerRegistry registry, Type view, Type viewModel, string name)
    {
        NavigationRegistry.Views[name ?? view.Name] = (view, viewModel);
        registry.Register(view, view);
        if (viewModel != null)
            registry.Register(viewModel, viewModel);
        return registry;
    }

    /// <summary>Each page that navigation creates gets a new <typeparamref name="TBehavior"/>.</summary>
    public static IContainerRegistry RegisterPageBehavior<TBehavior>(this IContainerRegistry registry) where TBehavior : Behavior
    {
        NavigationRegistry.PageBehaviors.Add(typeof(TBehavior));
        return registry.Register(typeof(TBehavior), typeof(TBehavior));
    }
}
