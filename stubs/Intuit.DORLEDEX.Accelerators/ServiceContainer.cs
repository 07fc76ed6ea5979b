// Stand-in for the host's service container: registrations by interface, singletons built on first resolve with their constructor's services.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Intuit.DORLEDEX.Accelerators.ServiceContainer
{
    public static class ServiceContainer
    {
        private static readonly Dictionary<Type, Type> Types = new Dictionary<Type, Type>();
        private static readonly Dictionary<Type, object> Instances = new Dictionary<Type, object>();

        public static bool IsRegistered<T>()
        {
            lock (Types) return Types.ContainsKey(typeof(T)) || Instances.ContainsKey(typeof(T));
        }

        /// <summary>A later registration of the same service replaces the earlier one.</summary>
        public static void RegisterAsSingleton<TService, TImplementation>() where TImplementation : TService
        {
            RegisterAsSingleton(typeof(TService), typeof(TImplementation));
        }

        /// <summary>Open generic services (ILog&lt;&gt;) map to open generic implementations.</summary>
        public static void RegisterAsSingleton(Type service, Type implementation)
        {
            lock (Types) { Types[service] = implementation; Instances.Remove(service); }
        }

        public static void RegisterInstance<TService>(TService instance)
        {
            lock (Types) Instances[typeof(TService)] = instance;
        }

        public static T Resolve<T>()
        {
            return (T) Resolve(typeof(T));
        }

        private static object Resolve(Type service)
        {
            lock (Types)
            {
                object instance;
                if (Instances.TryGetValue(service, out instance))
                    return instance;
                Type implementation;
                if (!Types.TryGetValue(service, out implementation))
                {
                    if (!service.IsGenericType || !Types.TryGetValue(service.GetGenericTypeDefinition(), out implementation))
                        throw new InvalidOperationException("Service not registered: " + service);
                    implementation = implementation.MakeGenericType(service.GetGenericArguments());
                }
                var constructor = implementation.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
                instance = constructor.Invoke(constructor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray());
                Instances[service] = instance;
                return instance;
            }
        }
    }
}
