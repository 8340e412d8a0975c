/*
 * Logs event-aggregator traffic at debug level. Each RegisterEvent call subscribes to one event
 * type, and every payload published afterwards is written with the event type's name and the
 * payload's ToString text. Events published before registration are not logged.
 */
using Microsoft.Extensions.Logging;
using Prism.Events;

namespace ObroRio.OssAccess.Infrastructure.Logging;

public class EventLogger : IEventLogger
{
    private readonly IEventAggregator eventAggregator;
    private readonly ILogger<EventLogger> logger;

    public EventLogger(IEventAggregator eventAggregator, ILogger<EventLogger> logger)
    {
        this.eventAggregator = eventAggregator;
        this.logger = logger;
    }

    public void RegisterEvent<TEvent, TPayload>()
        where TEvent : PubSubEvent<TPayload>, new()
    {
        this.eventAggregator.GetEvent<TEvent>().Subscribe(p => this.Print(typeof(TEvent).Name, p));
    }

    private void Print<TPayload>(string @event, TPayload? payload)
    {
        this.logger.LogDebug($"EventAggregator: {@event} {payload?.ToString()}");
    }
}
