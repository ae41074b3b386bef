// Stand-in for Prism v2's event aggregator (Composite Application Library, which can't be had).
using System;
using System.Collections.Generic;

namespace Microsoft.Practices.Composite.Events
{
    public interface IEventAggregator
    {
        TEvent GetEvent<TEvent>() where TEvent : class, new();
    }

    /// <summary>
    /// Hands out one event object per event type, so a subscriber and a publisher meet on it.
    /// </summary>
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, object> events = new Dictionary<Type, object>();

        public TEvent GetEvent<TEvent>() where TEvent : class, new()
        {
            lock (events)
            {
                object found;
                if (!events.TryGetValue(typeof(TEvent), out found))
                {
                    found = new TEvent();
                    events.Add(typeof(TEvent), found);
                }
                return (TEvent)found;
            }
        }
    }
}
