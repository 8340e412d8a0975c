using System;
using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Media;
using TimeZone = ObroRio.EasyAccess.Data.Model.TimeProfiles.TimeZone;

namespace ObroRio.EasyAccess.Communication.Job.VntCommands
{
    /// <summary>
    /// Job: rewrite a medium completely: communication function, start and end date, the time
    /// zones of its medium time profile and the cylinders it opens.
    /// </summary>
    public class MediumFullMutation : VntCommand
    {
        public MediumFullMutation(Tuple<StandardUseElectronicMedium, AccessProfile, IEnumerable<TimeZone>, IEnumerable<ElectronicComponent>> mutationData, int jobNumber)
            : base("MFM",
                   mutationData.Item1.MediumCode,
                   jobNumber,
                   mutationData.Item1.HasCommunicationFunction,
                   Date(mutationData.Item1.StartDate),
                   Date(mutationData.Item1.EndDate),
                   TimeZones(mutationData.Item2?.MediumTimeProfileId != null ? mutationData.Item3 : null),
                   mutationData.Item4.Count(),
                   mutationData.Item4.Select(component => (object)component.CylinderCode).ToArray())
        {
        }
    }
}
