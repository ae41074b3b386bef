// Stand-in for the portal's service locator (the PrileVex portal host can't be had).
using System;
using System.Collections.Generic;
using Microsoft.Practices.Composite.Events;
using PrileVex.Portal.Services.Context;

namespace PrileVex.Portal.Services.AppServices
{
    /// <summary>
    /// The portal's services: the classes the program's start registers, the event bus and the
    /// signed-in session.
    /// </summary>
    public class AppServices
    {
        private readonly Dictionary<Type, Func<object>> registrations = new Dictionary<Type, Func<object>>();

        private AppServices()
        {
        }

        public static AppServices Instance { get; } = new AppServices();

        public IEventAggregator EventAggregator { get; } = new Microsoft.Practices.Composite.Events.EventAggregator();

        public SystemContext SystemContext { get; } = new SystemContext();

        /// <summary>
        /// From now on GetObject&lt;TInterface&gt; answers with a new TClass.
        /// </summary>
        public void Register<TInterface, TClass>() where TClass : TInterface, new()
        {
            lock (registrations)
            {
                registrations[typeof(TInterface)] = () => new TClass();
            }
        }

        /// <summary>
        /// A new object of the class registered for T, each call.
        /// </summary>
        public T GetObject<T>()
        {
            Func<object> create;
            lock (registrations)
            {
                if (!registrations.TryGetValue(typeof(T), out create))
                {
                    throw new InvalidOperationException("No class is registered for " + typeof(T).FullName + ".");
                }
            }
            return (T)create();
        }
    }
}
