using System.Linq;
using ObroRio.EasyAccess.Data.Model.Jobs;

namespace ObroRio.EasyAccess.Data.ReadStore.Jobs
{
    public static class Filters
    {
        /// <summary>
        /// A change counts as pending when every one of its transfers failed (StoredInJob) or was
        /// dropped by its device (WaitForRelease). All is true on an empty set, so a change with no
        /// transfers is pending too.
        /// </summary>
        public static IQueryable<EntityChange> IsPendingChange(this IQueryable<EntityChange> query)
        {
            return query.Where(
                e => e.JobTransfers.All(
                    jt => jt.JobTransferStatusId == JobTransferStatus.StoredInJob
                    || jt.JobTransferStatusId == JobTransferStatus.WaitForRelease));
        }
    }
}
