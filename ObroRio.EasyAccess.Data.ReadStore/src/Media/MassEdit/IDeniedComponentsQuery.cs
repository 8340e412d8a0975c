/*
 * Declares a plan's denied components as a map from int to int arrays; the from and to medium
 * codes default to null.
 */
using System.Collections.Generic;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Data.ReadStore.Media.MassEdit
{
    public interface IDeniedComponentsQuery
    {
        Dictionary<int, int[]> GetDeniedComponents(int lockingPlanId, int? fromMediumCode = null,
            int? toMediumCode = null);
    }
}
