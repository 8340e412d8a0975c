/*
 * Publish-subscribe contract in which subscribing and unsubscribing are keyed by an event's Guid.
 */
using System;

namespace ObroRio.EasyAccess.Data.WriteStore
{
    public interface IEventBus
    {
        void SubscribeEventId(Guid eventId, Action<IEvent> action);
        void UnsubscribeEventId(Guid eventId);
        void PublishEvent(IEvent eventObj);
    }
}
