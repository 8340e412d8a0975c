/*
 * A Prism event that delivers NotificationEventArgs to every subscribed handler.
 */
using Prism.Events;

namespace ObroRio.OssAccess.Core.Events
{
    public class NotificationEvent : PubSubEvent<NotificationEventArgs>
    {
    }
}
