// Stand-in for Prism.Events (Prism.Core), which no registry here serves: only the members the project calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Prism.Events
{
    /// <summary>
    /// Keeps the subscriptions of one event. There is no UI thread to marshal to, so UIThread and
    /// PublisherThread handlers run on the publishing thread; BackgroundThread handlers on the thread pool.
    /// </summary>
    public abstract class EventBase
    {
        internal sealed class Subscription
        {
            public SubscriptionToken Token;
            public Delegate Action;
            public ThreadOption ThreadOption;
            public Func<object, bool> Filter;
        }

        private readonly List<Subscription> subscriptions = new List<Subscription>();

        internal SubscriptionToken Add(Delegate action, ThreadOption threadOption, Func<object, bool> filter)
        {
            if (action == null) throw new ArgumentNullException(nameof(action));
            var subscription = new Subscription { Token = new SubscriptionToken(Unsubscribe), Action = action, ThreadOption = threadOption, Filter = filter };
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
            Subscription[] current;
            lock (subscriptions) current = subscriptions.ToArray();
            foreach (var subscription in current)
            {
                if (subscription.Filter != null && !subscription.Filter(payload)) continue;
                if (subscription.ThreadOption == ThreadOption.BackgroundThread)
                    Task.Run(() => invoke(subscription.Action));
                else
                    invoke(subscription.Action);
            }
        }
    }

    public class PubSubEvent : EventBase
    {
        public SubscriptionToken Subscribe(Action action) => Subscribe(action, ThreadOption.PublisherThread);

        public SubscriptionToken Subscribe(Action action, ThreadOption threadOption) => Add(action, threadOption, null);

        public SubscriptionToken Subscribe(Action action, ThreadOption threadOption, bool keepSubscriberReferenceAlive) => Add(action, threadOption, null);

        public void Unsubscribe(Action action) => Remove(s => Equals(s.Action, action));

        public void Publish() => PublishCore(null, a => ((Action)a)());
    }

    public class PubSubEvent<TPayload> : EventBase
    {
        public SubscriptionToken Subscribe(Action<TPayload> action) => Subscribe(action, ThreadOption.PublisherThread);

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption) => Add(action, threadOption, null);

        public SubscriptionToken Subscribe(Action<TPayload> action, bool keepSubscriberReferenceAlive) => Add(action, ThreadOption.PublisherThread, null);

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive) => Add(action, threadOption, null);

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter)
            => Add(action, threadOption, filter == null ? (Func<object, bool>)null : p => filter((TPayload)p));

        public void Unsubscribe(Action<TPayload> action) => Remove(s => Equals(s.Action, action));

        public void Publish(TPayload payload) => PublishCore(payload, a => ((Action<TPayload>)a)(payload));
    }
}
