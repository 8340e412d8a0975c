/*
 * Adds time profile lookups, a profile with its details and an id-to-name map, to the inherited
 * time zone operations.
 */
namespace ObroRio.EasyAccess.Common.Services
{

    using System.Collections.Generic;

    using ObroRio.EasyAccess.Data.Model.TimeProfiles;

    public interface ITimeProfileManager : ITimeZoneManager
    {
        TimeProfile GetTimeProfileIncludingDetails(int timeProfileId);

        IDictionary<int, string> GetTimeProfileIdsAndNames(bool refresh = false);
    }
}
