/*
 * Declares the job transfer grid query, which takes a locking plan id and an array of status ids
 * to filter by. It also declares an internal enum of four transfer kinds.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Data.ReadStore.Jobs
{
    public interface IJobTransfersGridQuery
    {
        IEnumerable<Transfer> GetJobTransfers(int lockingPlanId, int[] jobTransferStatusFilter);
    }

    enum JobTransferType
    {
        Medium,
        Component,
        Vnt,
        Uiu
    }
}
