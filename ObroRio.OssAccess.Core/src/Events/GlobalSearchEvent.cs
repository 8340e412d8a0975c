/*
 * A Prism event whose string payload is a search text sent to subscribers.
 */
using Prism.Events;

namespace ObroRio.OssAccess.Core.Events
{
    public class GlobalSearchEvent : PubSubEvent<string>
    {
    }
}
