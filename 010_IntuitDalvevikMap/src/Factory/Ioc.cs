using System;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Map.Factory
{
    /// <summary>
    /// Service locator: one instance per service type. Register replaces an earlier instance of
    /// the same type; Resolve throws when nothing is registered, TryResolve returns null.
    /// </summary>
    public static class Ioc
    {
        private static readonly Dictionary<Type, object> sServices = new Dictionary<Type, object>();

        public static void Register<T>(T instance)
        {
            lock (sServices)
            {
                sServices[typeof(T)] = instance;
            }
        }

        public static T Resolve<T>()
        {
            object instance;
            lock (sServices)
            {
                if (!sServices.TryGetValue(typeof(T), out instance))
                {
                    throw new InvalidOperationException("No service registered for " + typeof(T).FullName);
                }
            }

            return (T)instance;
        }

        public static T TryResolve<T>()
        {
            object instance;
            lock (sServices)
            {
                sServices.TryGetValue(typeof(T), out instance);
            }

            return instance is T ? (T)instance : default(T);
        }
    }
}
