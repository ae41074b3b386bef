// Stand-in for Prism v2's presentation events (Composite Application Library, which can't be had).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Microsoft.Practices.Composite.Presentation.Events
{
    public enum ThreadOption
    {
        PublisherThread
    }

    /// <summary>
    /// An event with a payload: Publish calls every subscriber whose filter lets the payload
    /// through, on the publisher's thread. A subscriber is held strongly when
    /// keepSubscriberReferenceAlive is true, else weakly: once collected it is dropped.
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
                subscriptions.Add(new Subscription(action, filter, keepSubscriberReferenceAlive));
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
                Action<TPayload> action = subscription.GetAction();
                if (action == null)
                {
                    lock (subscriptions)
                    {
                        subscriptions.Remove(subscription);
                    }
                }
                else if (subscription.Filter == null || subscription.Filter(payload))
                {
                    action(payload);
                }
            }
        }

        private sealed class Subscription
        {
            private readonly Action<TPayload> action;
            private readonly WeakReference target;
            private readonly MethodInfo method;

            public Subscription(Action<TPayload> action, Predicate<TPayload> filter, bool keepSubscriberReferenceAlive)
            {
                if (keepSubscriberReferenceAlive || action.Target == null)
                {
                    this.action = action;
                }
                else
                {
                    target = new WeakReference(action.Target);
                    method = action.Method;
                }
                Filter = filter;
            }

            /// <summary>
            /// The subscriber's action, or null once a weakly held subscriber has been collected.
            /// </summary>
            public Action<TPayload> GetAction()
            {
                if (action != null)
                {
                    return action;
                }
                object subscriber = target.Target;
                return subscriber == null ? null : (Action<TPayload>)Delegate.CreateDelegate(typeof(Action<TPayload>), subscriber, method);
            }

            public Predicate<TPayload> Filter { get; }
        }
    }
}
