// Stand-in for Prism v2's presentation events (Composite Application Library, which can't be had).
using System;
using System.Collections.Generic;

namespace Microsoft.Practices.Composite.Presentation.Events
{
    public enum ThreadOption
    {
        PublisherThread
    }

    /// <summary>
    /// An event with a payload: Publish calls every subscriber whose filter lets the payload
    /// through, on the publisher's thread. Subscribers are held strongly.
    /// </summary>
    public class CompositePresentationEvent<TPayload>
    {
        private readonly List<Subscription> subscriptions = new List<Subscription>();

        public void Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }
            lock (subscriptions)
            {
                subscriptions.Add(new Subscription(action, filter));
            }
        }

        public void Publish(TPayload payload)
        {
            Subscription[] current;
            lock (subscriptions)
            {
                current = subscriptions.ToArray();
            }
            foreach (Subscription subscription in current)
            {
                if (subscription.Filter == null || subscription.Filter(payload))
                {
                    subscription.Action(payload);
                }
            }
        }

        private sealed class Subscription
        {
            public Subscription(Action<TPayload> action, Predicate<TPayload> filter)
            {
                Action = action;
                Filter = filter;
            }

            public Action<TPayload> Action { get; }

            public Predicate<TPayload> Filter { get; }
        }
    }
}
