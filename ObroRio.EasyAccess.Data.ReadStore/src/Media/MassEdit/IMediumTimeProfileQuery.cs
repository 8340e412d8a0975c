/*
 * Declares one read of a locking plan's medium time profiles as MediumTimeProfileItem models.
 */
using System.Collections.Generic;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.ReadStore.Media.Models;

namespace ObroRio.EasyAccess.Data.ReadStore.Media.MassEdit
{
    public interface IMediumTimeProfileQuery
    {
        IEnumerable<MediumTimeProfileItem> GetMediumTimeProfiles(int lockingPlanId);
    }
}
