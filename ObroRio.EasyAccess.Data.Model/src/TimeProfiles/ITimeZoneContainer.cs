/*
 * Marks a type that owns a collection of time zones.
 */
using System.Collections.Generic;

namespace ObroRio.EasyAccess.Data.Model.TimeProfiles
{
    public interface ITimeZoneContainer
    {
        ICollection<TimeZone> TimeZones { get; set; }
    }
}
