/*
 * Declares a plan's access profiles as a map from int to int arrays, optionally bounded by from
 * and to medium codes.
 */
using System.Collections.Generic;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;

namespace ObroRio.EasyAccess.Data.ReadStore.Media.MassEdit
{
    public interface IAccessProfilesQuery
    {
        Dictionary<int, int[]> GetAccessProfiles(int lockingPlanId, int? fromMediumCode = null,
            int? toMediumCode = null);
    }
}
