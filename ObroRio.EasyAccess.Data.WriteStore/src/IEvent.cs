/*
 * Contract for an event identified by a Guid.
 */
using System;

namespace ObroRio.EasyAccess.Data.WriteStore
{
    public interface IEvent
    {
        Guid EventId { get; }
    }
}
