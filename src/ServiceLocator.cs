using System;
using System.Collections.Generic;

namespace IAStorViewModel
{
    /// <summary>
    /// Holds the services the view models use (the dialog service), registered by the program at
    /// start. Work that needs a service not registered yet can be queued until it is.
    /// </summary>
    public static class ServiceLocator
    {
        private static readonly object mLock = new object();
        private static readonly Dictionary<Type, object> mServices = new Dictionary<Type, object>();
        private static readonly Dictionary<Type, List<Action<object>>> mQueued = new Dictionary<Type, List<Action<object>>>();

        /// <summary>
        /// Registers (or replaces) the service for T, then runs the actions queued for T.
        /// </summary>
        public static void Register<T>(T service)
        {
            List<Action<object>> queued;
            lock (mLock)
            {
                mServices[typeof(T)] = service;
                if (mQueued.TryGetValue(typeof(T), out queued))
                {
                    mQueued.Remove(typeof(T));
                }
            }

            if (queued != null)
            {
                foreach (Action<object> action in queued)
                {
                    action(service);
                }
            }
        }

        /// <summary>
        /// The service registered for T. Throws ArgumentException when there is none.
        /// </summary>
        public static T Resolve<T>()
        {
            lock (mLock)
            {
                object service;
                if (mServices.TryGetValue(typeof(T), out service))
                {
                    return (T)service;
                }
            }

            throw new ArgumentException("No service is registered for " + typeof(T).FullName, "T");
        }

        /// <summary>
        /// Runs the action with the service for T: now if one is registered, else when one is.
        /// </summary>
        public static void Enqueue<T>(Action<object> action)
        {
            object service;
            lock (mLock)
            {
                if (!mServices.TryGetValue(typeof(T), out service))
                {
                    List<Action<object>> queued;
                    if (!mQueued.TryGetValue(typeof(T), out queued))
                    {
                        queued = new List<Action<object>>();
                        mQueued[typeof(T)] = queued;
                    }
                    queued.Add(action);
                    return;
                }
            }

            action(service);
        }
    }
}
