/*
 * Payloadless Prism pub-sub event; subscribers are notified with no arguments.
 */
using Prism.Events;

namespace ObroRio.OssAccess.Core.Events;

public class AppWindowClosingRequestEvent : PubSubEvent
{
}
