// Stand-in for the DryIoc package, which this machine cannot get: only the members the app calls.
// A small real container: transient, singleton and instance registrations, constructor injection
// (the greediest constructor whose parameters resolve), concrete types built unregistered, and an
// IServiceProvider asked for what is not registered here (the MS DI services of the MAUI builder).
using System.Reflection;

namespace DryIoc;

public interface IResolver : IServiceProvider
{
    object Resolve(Type serviceType);
}

public interface IContainer : IResolver
{
    void Register(Type serviceType, Type implementationType, bool singleton = false);
    void RegisterInstance(Type serviceType, object instance);
}

public class ContainerException : InvalidOperationException
{
    public ContainerException(string message, Exception inner = null) : base(message, inner) { }
}

public class Container : IContainer
{
    private sealed class Registration
    {
        public Type Implementation;
        public bool Singleton;
        public object Instance;
        public bool Created;
    }

    private readonly Dictionary<Type, Registration> _registrations = new();
    private readonly object _lock = new();

    /// <summary>Asked for services that have no registration here.</summary>
    public IServiceProvider FallbackServices { get; set; }

    public void Register(Type serviceType, Type implementationType, bool singleton = false)
    {
        lock (_lock)
            _registrations[serviceType] = new Registration { Implementation = implementationType, Singleton = singleton };
    }

    public void RegisterInstance(Type serviceType, object instance)
    {
        lock (_lock)
            _registrations[serviceType] = new Registration { Instance = instance, Singleton = true, Created = true };
    }

    public object Resolve(Type serviceType) =>
        TryResolve(serviceType, out var service, out var error)
            ? service
            : throw new ContainerException($"Unable to resolve {serviceType.FullName}", error);

    public object GetService(Type serviceType) => TryResolve(serviceType, out var service, out _) ? service : null;

    private bool TryResolve(Type serviceType, out object service, out Exception error)
    {
        error = null;
        Registration registration;
        lock (_lock)
            _registrations.TryGetValue(serviceType, out registration);

        if (registration != null)
        {
            if (!registration.Singleton)
                return TryCreate(registration.Implementation, out service, out error);

            lock (_lock)
            {
                if (!registration.Created)
                {
                    if (!TryCreate(registration.Implementation, out var created, out error))
                    {
                        service = null;
                        return false;
                    }
                    registration.Instance = created;
                    registration.Created = true;
                }
                service = registration.Instance;
                return true;
            }
        }

        service = FallbackServices?.GetService(serviceType);
        if (service != null)
            return true;

        // This stub builds unregistered concrete classes. DryIoc by default throws a
        // ContainerException for a type that has no registration.
        if (serviceType.IsClass && !serviceType.IsAbstract && !serviceType.IsGenericTypeDefinition && serviceType != typeof(string))
            return TryCreate(serviceType, out service, out error);

        return false;
    }

    private bool TryCreate(Type type, out object service, out Exception error)
    {
        service = null;
        error = null;
        // When a type has several public constructors, this stub takes the one with the most
        // parameters that it can fill. DryIoc by default throws unless the type has exactly one
        // public constructor.
        foreach (var ctor in type.GetConstructors().OrderByDescending(c => c.GetParameters().Length))
        {
            var parameters = ctor.GetParameters();
            var args = new object[parameters.Length];
            var resolved = true;
            for (var i = 0; i < parameters.Length && resolved; i++)
            {
                if (TryResolve(parameters[i].ParameterType, out args[i], out var inner))
                    continue;
                if (parameters[i].HasDefaultValue)
                    args[i] = parameters[i].DefaultValue;
                else
                {
                    error = inner ?? new ContainerException($"Unable to resolve {parameters[i].ParameterType.FullName} for {type.FullName}");
                    resolved = false;
                }
            }
            if (!resolved)
                continue;
            try
            {
                service = ctor.Invoke(args);
                return true;
            }
            catch (TargetInvocationException e)
            {
                error = e.InnerException;
                return false;
            }
        }
        error ??= new ContainerException($"No public constructor of {type.FullName} can be called");
        return false;
    }
}

public static class Resolver
{
    public static TService Resolve<TService>(this IResolver resolver) => (TService)resolver.Resolve(typeof(TService));
}

public static class ReflectionTools
{
    public static MethodInfo GetMethodOrNull(this Type type, string name, params Type[] paramTypes) =>
        type.GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static, null, paramTypes, null);
}
