/*
 * Read-only view of an event message: a timestamp plus integer source, event type and medium code.
 */
using System;

namespace ObroRio.EasyAccess.Common.Services.Transactions
{
    public interface IEventMessageResponse
    {
        DateTime TimeStamp { get; }
        int Source { get; }
        int EventType { get; }
        int MediumCode { get; }
    }
}
