using System.Collections.Generic;
using TimeZone = ObroRio.EasyAccess.Data.Model.TimeProfiles.TimeZone;

namespace ObroRio.EasyAccess.Communication.Job.VntCommands
{
    /// <summary>
    /// Job: write the time zones of a medium.
    /// </summary>
    public class SetMediumTimeProfile : VntCommand
    {
        public SetMediumTimeProfile(int mediumCode, int jobNumber, IEnumerable<TimeZone> timeZones)
            : base("MTP", mediumCode, jobNumber, TimeZones(timeZones))
        {
        }
    }
}
