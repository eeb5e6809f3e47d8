// Stand-in for Prism's event aggregator (Prism.Events), written from the calls this code makes.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace Prism.Events
{
    /// <summary>
    /// This stub has no BackgroundThread option, which Prism's ThreadOption offers.
    /// </summary>
    public enum ThreadOption
    {
        /// <summary>
        /// The handler runs on the publisher's thread.
        /// </summary>
        PublisherThread,

        /// <summary>
        /// The handler is posted to the synchronisation context captured when the aggregator was
        /// made, or runs on the publisher's thread where there was none.
        /// </summary>
        UIThread
    }

    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    /// <summary>
    /// Keeps one instance of each event type.
    /// </summary>
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> events = new Dictionary<Type, EventBase>();
        private readonly SynchronizationContext synchronizationContext = SynchronizationContext.Current;

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (events)
            {
                if (!events.TryGetValue(typeof(TEventType), out var existing))
                {
                    existing = new TEventType { SynchronizationContext = synchronizationContext };
                    events[typeof(TEventType)] = existing;
                }
                return (TEventType)existing;
            }
        }
    }

    /// <summary>
    /// The subscriptions of one event. Without keepSubscriberReferenceAlive a subscription holds
    /// its subscriber weakly and ends once the subscriber is collected.
    /// </summary>
    public abstract class EventBase
    {
        private readonly List<Subscription> subscriptions = new List<Subscription>();

        public SynchronizationContext SynchronizationContext { get; internal set; }

        protected void InternalSubscribe(Delegate action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
        {
            lock (subscriptions)
            {
                subscriptions.Add(new Subscription(action, threadOption, keepSubscriberReferenceAlive));
            }
        }

        protected void InternalUnsubscribe(Delegate action)
        {
            lock (subscriptions)
            {
                // This stub removes every matching subscription; Prism's Unsubscribe removes only
                // the first match.
                subscriptions.RemoveAll(s => action.Equals(s.GetAction()));
            }
        }

        /// <summary>
        /// Handlers may subscribe or unsubscribe while the event is published.
        /// </summary>
        protected void InternalPublish(Action<Delegate> invoke)
        {
            Subscription[] current;
            lock (subscriptions)
            {
                subscriptions.RemoveAll(s => s.GetAction() == null);
                current = subscriptions.ToArray();
            }
            foreach (var subscription in current)
            {
                var action = subscription.GetAction();
                if (action == null)
                {
                    continue;
                }
                // Prism throws InvalidOperationException when a UIThread subscription is made
                // without a captured context; this stub accepts it and runs the handler on the
                // publisher's thread.
                if (subscription.ThreadOption == ThreadOption.UIThread && SynchronizationContext != null)
                {
                    SynchronizationContext.Post(_ => invoke(action), null);
                }
                else
                {
                    invoke(action);
                }
            }
        }

        private sealed class Subscription
        {
            private readonly Delegate action;
            private readonly WeakReference target;
            private readonly MethodInfo method;
            private readonly Type delegateType;

            public Subscription(Delegate action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
            {
                ThreadOption = threadOption;
                if (keepSubscriberReferenceAlive || action.Target == null)
                {
                    this.action = action;
                }
                else
                {
                    target = new WeakReference(action.Target);
                    method = action.Method;
                    delegateType = action.GetType();
                }
            }

            public ThreadOption ThreadOption { get; }

            /// <summary>
            /// Null once a weakly held subscriber is gone.
            /// </summary>
            public Delegate GetAction()
            {
                if (action != null)
                {
                    return action;
                }
                var subscriber = target.Target;
                return subscriber == null ? null : Delegate.CreateDelegate(delegateType, subscriber, method);
            }
        }
    }

    public class PubSubEvent : EventBase
    {
        /// <summary>
        /// Subscribe returns nothing in this stub; Prism's returns a SubscriptionToken.
        /// </summary>
        public void Subscribe(Action action)
        {
            Subscribe(action, ThreadOption.PublisherThread, false);
        }

        public void Subscribe(Action action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
        {
            InternalSubscribe(action, threadOption, keepSubscriberReferenceAlive);
        }

        public void Unsubscribe(Action action)
        {
            InternalUnsubscribe(action);
        }

        public void Publish()
        {
            InternalPublish(action => ((Action)action)());
        }
    }

    public class PubSubEvent<TPayload> : EventBase
    {
        public void Subscribe(Action<TPayload> action)
        {
            Subscribe(action, ThreadOption.PublisherThread, false);
        }

        public void Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
        {
            InternalSubscribe(action, threadOption, keepSubscriberReferenceAlive);
        }

        public void Unsubscribe(Action<TPayload> action)
        {
            InternalUnsubscribe(action);
        }

        public void Publish(TPayload payload)
        {
            InternalPublish(action => ((Action<TPayload>)action)(payload));
        }
    }
}
