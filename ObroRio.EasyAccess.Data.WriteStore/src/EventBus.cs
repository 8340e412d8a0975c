using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
namespace ObroRio.EasyAccess.Data.WriteStore
{
    /// <summary>
    /// Holds at most one action per event id; a second subscription for the same id is ignored by
    /// TryAdd.
    /// </summary>
    public class EventBus : IEventBus
    {
        // Keep the Subscriptions Dictionary from being null.
        private readonly ConcurrentDictionary<Guid, Action<IEvent>> subscriptions = new ConcurrentDictionary<Guid, Action<IEvent>>();

        // Sync root object
        private readonly Object lockObj = new Object();

        #region IEventBus Members

        public void PublishEvent( IEvent eventObj )
        {
            lock( lockObj )
            {
                // Assume that if an index doesn't exist, it is because this event hasn't occured yet.
                Action<IEvent> syncAction;
                if( !subscriptions.TryGetValue( eventObj.EventId, out syncAction ) )
                {
                    return;
                }

                // The action runs on the thread pool after the lock is released, so subscribers
                // can run concurrently and in any order; their exceptions never reach the
                // publisher.
                Task.Factory.StartNew( () =>
                    {
                        syncAction( eventObj );
                    } );
            }
        }

        public void SubscribeEventId( Guid eventId, Action<IEvent> action )
        {
            subscriptions.TryAdd( eventId, action );
        }

        public void UnsubscribeEventId( Guid eventId )
        {
            //  If there isn't a subscription for that eventId, there's nothing to unsubscribe..
            if( subscriptions.ContainsKey( eventId ) )
            {
                Action<IEvent> value = null;
                // The subscription may already be gone between ContainsKey and here; TryRemove
                // then just returns false.
                subscriptions.TryRemove( eventId, out value );
            }
        }

        #endregion
    }
}
