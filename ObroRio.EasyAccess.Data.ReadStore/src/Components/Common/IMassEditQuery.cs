/*
 * Declares the lookups that mass-edit queries share: freepass mode names keyed by id, and a
 * locking plan's calendars and component time profiles.
 */
using System.Collections.Generic;
using ObroRio.EasyAccess.Data.Model.Calendars;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;

namespace ObroRio.EasyAccess.Data.ReadStore.Components.Common
{
    public interface IMassEditQuery
    {
        Dictionary<int, string> GetFreepassModes();
        IEnumerable<Calendar> GetAllCalendars(int lockingPlanId);
        IEnumerable<ComponentTimeProfile> GetAllComponentTimeProfiles(int lockingPlanId);
    }
}
