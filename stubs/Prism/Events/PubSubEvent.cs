// Stand-in for Prism.Events (Prism.Core), which no registry here serves: only the members the project calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Prism.Events
{
    /// <summary>
    /// Keeps the subscriptions of one event. PublisherThread handlers run inside Publish;
    /// BackgroundThread handlers on the thread pool; UIThread handlers are posted to the
    /// synchronization context that was current when they subscribed (in the host, the Blazor
    /// circuit that built the subscriber, since one aggregator serves every circuit), or run inside
    /// Publish where there was none. Unless the subscriber is kept alive, its handler is held
    /// weakly: once the subscriber is collected the subscription goes.
    /// </summary>
    public abstract class EventBase
    {
        internal sealed class Subscription
        {
            public SubscriptionToken Token;
            public Delegate Action;
            public WeakReference Target;
            public MethodInfo Method;
            public Type DelegateType;
            public ThreadOption ThreadOption;
            public SynchronizationContext Context;
            public Func<object, bool> Filter;

            /// <summary>The handler, or null once a weakly held subscriber has been collected.</summary>
            public Delegate GetAction() =>
                Action ?? (Target.Target is object target ? Method.CreateDelegate(DelegateType, target) : null);
        }

        private readonly List<Subscription> subscriptions = new List<Subscription>();

        internal SubscriptionToken Add(Delegate action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Func<object, bool> filter)
        {
            if (action == null) throw new ArgumentNullException(nameof(action));
            var weak = !keepSubscriberReferenceAlive && action.Target != null;
            // A UIThread subscription takes the context that is current when it subscribes, and
            // runs inline if there is none. Prism uses the context captured when the
            // EventAggregator was built, and throws InvalidOperationException on a UIThread
            // subscribe without one.
            var subscription = new Subscription
            {
                Token = new SubscriptionToken(Unsubscribe),
                Action = weak ? null : action,
                Target = weak ? new WeakReference(action.Target) : null,
                Method = action.Method,
                DelegateType = action.GetType(),
                ThreadOption = threadOption,
                Context = threadOption == ThreadOption.UIThread ? SynchronizationContext.Current : null,
                Filter = filter
            };
            lock (subscriptions) subscriptions.Add(subscription);
            return subscription.Token;
        }

        internal void Remove(Func<Subscription, bool> match)
        {
            lock (subscriptions) subscriptions.RemoveAll(s => match(s));
        }

        public virtual void Unsubscribe(SubscriptionToken token) => Remove(s => s.Token.Equals(token));

        public virtual bool Contains(SubscriptionToken token)
        {
            lock (subscriptions) return subscriptions.Any(s => s.Token.Equals(token));
        }

        internal void PublishCore(object payload, Action<Delegate> invoke)
        {
            var current = new List<(Subscription Subscription, Delegate Action)>();
            lock (subscriptions)
                subscriptions.RemoveAll(s =>
                {
                    var action = s.GetAction();
                    if (action != null) current.Add((s, action));
                    return action == null;
                });
            foreach (var (subscription, action) in current)
            {
                if (subscription.Filter != null && !subscription.Filter(payload)) continue;
                if (subscription.ThreadOption == ThreadOption.BackgroundThread)
                    Task.Run(() => invoke(action));
                else if (subscription.Context != null)
                    subscription.Context.Post(_ => invoke(action), null);
                else
                    invoke(action);
            }
        }
    }

    public class PubSubEvent : EventBase
    {
        public SubscriptionToken Subscribe(Action action) => Subscribe(action, ThreadOption.PublisherThread);

        public SubscriptionToken Subscribe(Action action, ThreadOption threadOption) => Add(action, threadOption, false, null);

        public SubscriptionToken Subscribe(Action action, ThreadOption threadOption, bool keepSubscriberReferenceAlive) => Add(action, threadOption, keepSubscriberReferenceAlive, null);

        /// <summary>
        /// Removes every subscription of this handler; Prism removes only the first.
        /// </summary>
        public void Unsubscribe(Action action) => Remove(s => Equals(s.GetAction(), action));

        public void Publish() => PublishCore(null, a => ((Action)a)());
    }

    public class PubSubEvent<TPayload> : EventBase
    {
        public SubscriptionToken Subscribe(Action<TPayload> action) => Subscribe(action, ThreadOption.PublisherThread);

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption) => Add(action, threadOption, false, null);

        public SubscriptionToken Subscribe(Action<TPayload> action, bool keepSubscriberReferenceAlive) => Add(action, ThreadOption.PublisherThread, keepSubscriberReferenceAlive, null);

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive) => Add(action, threadOption, keepSubscriberReferenceAlive, null);

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter)
            => Add(action, threadOption, keepSubscriberReferenceAlive, filter == null ? (Func<object, bool>)null : p => filter((TPayload)p));

        /// <summary>
        /// As in the parameterless event, every matching subscription is removed, not only the
        /// first as in Prism.
        /// </summary>
        public void Unsubscribe(Action<TPayload> action) => Remove(s => Equals(s.GetAction(), action));

        public void Publish(TPayload payload) => PublishCore(payload, a => ((Action<TPayload>)a)(payload));
    }
}
