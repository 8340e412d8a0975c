/*
 * Contract for registering an event type whose publications get logged.
 */
using Prism.Events;

namespace ObroRio.OssAccess.Infrastructure.Logging;

public interface IEventLogger
{
    void RegisterEvent<TEvent, TPayload>()
        where TEvent : PubSubEvent<TPayload>, new();
}
