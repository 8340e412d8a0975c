/*
 * Declares two reads: a medium's nullable code by medium id, and all media job transfers of a
 * locking plan.
 */
using System.Collections.Generic;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.Model.Jobs;

namespace ObroRio.EasyAccess.Data.ReadStore.Jobs
{
    public interface IVntDeviceManagerQuery
    {
        int? GetMediumCode(int mediumId);
        IEnumerable<JobTransfer> GetAllMediaJobTransfersForLockingplan(int lockinplanId);
    }
}
