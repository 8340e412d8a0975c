/*
 * Declares time zone access returning a dictionary that maps int keys to string names.
 */
using System.Collections.Generic;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.TimeProfiles
{
    public interface ITimeZoneRepository : IRepository<TimeZone, int>
    {
        IDictionary<int, string> GetTimeZoneStateIdsAndNamesDictionary();
    }
}
