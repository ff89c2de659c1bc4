// Replacement for MvvmCross (not served here): the IoC container with constructor injection and lazy singletons, and the type-registration extensions.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;

namespace MvvmCross.IoC
{
    /// <summary>
    /// Maps service types to singletons. A lazy singleton is built through <see cref="IoCConstruct"/>
    /// on its first resolve. A new container already holds the messenger, the log and the
    /// navigation service; registering a type again replaces its entry.
    /// </summary>
    public class MvxIoCProvider
    {
        private readonly object _lock = new object();
        private readonly Dictionary<Type, Func<object>> _resolvers = new Dictionary<Type, Func<object>>();

        public static MvxIoCProvider Instance { get; private set; }

        /// <summary>
        /// Starts a fresh container and makes it the one <see cref="Mvx"/> uses.
        /// </summary>
        public static MvxIoCProvider Initialize()
        {
            Instance = new MvxIoCProvider();
            return Instance;
        }

        private MvxIoCProvider()
        {
            RegisterSingleton(typeof(IMvxMessenger), () => new MvxMessengerHub());
            RegisterSingleton(typeof(IMvxLog), () => new MvxLog());
            RegisterSingleton(typeof(IMvxNavigationService), () => new MvxNavigationService());
        }

        public bool CanResolve(Type type)
        {
            lock (_lock)
            {
                return _resolvers.ContainsKey(type);
            }
        }

        public object Resolve(Type type)
        {
            Func<object> resolver;
            lock (_lock)
            {
                if (!_resolvers.TryGetValue(type, out resolver))
                    throw new InvalidOperationException($"No registration for {type.FullName}");
            }

            return resolver();
        }

        public void RegisterSingleton(Type serviceType, object instance)
        {
            lock (_lock)
            {
                _resolvers[serviceType] = () => instance;
            }
        }

        /// <summary>
        /// The factory runs once, on the first resolve; later resolves return the same object.
        /// </summary>
        public void RegisterSingleton(Type serviceType, Func<object> factory)
        {
            var once = Once(factory);
            lock (_lock)
            {
                _resolvers[serviceType] = once;
            }
        }

        /// <summary>
        /// Wraps a factory so that it runs once; a factory that throws runs again on the next call.
        /// </summary>
        internal static Func<object> Once(Func<object> factory)
        {
            var gate = new object();
            var created = false;
            object value = null;
            return () =>
            {
                lock (gate)
                {
                    if (!created)
                    {
                        value = factory();
                        created = true;
                    }

                    return value;
                }
            };
        }

        /// <summary>
        /// Creates the type through its public constructor with the most parameters, resolving
        /// each parameter from the container; an optional parameter that is not registered gets
        /// its default value.
        /// </summary>
        public object IoCConstruct(Type type)
        {
            var constructor = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public)
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault();
            if (constructor == null)
                throw new InvalidOperationException($"{type.FullName} has no public constructor");

            var arguments = constructor.GetParameters()
                .Select(p => !CanResolve(p.ParameterType) && p.IsOptional ? p.DefaultValue : Resolve(p.ParameterType))
                .ToArray();

            try
            {
                return constructor.Invoke(arguments);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }

    public static class MvxTypeExtensions
    {
        /// <summary>
        /// The concrete types of the assembly, public or not, that have a public constructor.
        /// </summary>
        public static IEnumerable<Type> CreatableTypes(this Assembly assembly)
        {
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(t => t != null).ToArray();
            }

            return types
                .Where(t => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters)
                .Where(t => t.GetConstructors(BindingFlags.Instance | BindingFlags.Public).Any());
        }

        public static IEnumerable<Type> EndingWith(this IEnumerable<Type> types, string endingWith)
        {
            return types.Where(t => t.Name.EndsWith(endingWith, StringComparison.Ordinal));
        }

        public static IEnumerable<ServiceTypeAndImplementationTypePair> AsInterfaces(this IEnumerable<Type> types)
        {
            return types.Select(t => new ServiceTypeAndImplementationTypePair(t.GetInterfaces().ToList(), t));
        }

        /// <summary>
        /// Registers each implementation for every one of its interfaces; all of them resolve to
        /// one instance, built on the first resolve.
        /// </summary>
        public static void RegisterAsLazySingleton(this IEnumerable<ServiceTypeAndImplementationTypePair> pairs)
        {
            var container = Mvx.IoCProvider;
            foreach (var pair in pairs)
            {
                if (!pair.ServiceTypes.Any())
                    continue;

                var implementationType = pair.ImplementationType;
                var instance = MvxIoCProvider.Once(() => container.IoCConstruct(implementationType));
                foreach (var serviceType in pair.ServiceTypes)
                {
                    container.RegisterSingleton(serviceType, instance);
                }
            }
        }

        public class ServiceTypeAndImplementationTypePair
        {
            public ServiceTypeAndImplementationTypePair(List<Type> serviceTypes, Type implementationType)
            {
                ServiceTypes = serviceTypes;
                ImplementationType = implementationType;
            }

            public List<Type> ServiceTypes { get; }

            public Type ImplementationType { get; }
        }
    }
}
