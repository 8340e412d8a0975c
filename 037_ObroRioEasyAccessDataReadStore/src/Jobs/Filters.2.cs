using System.Linq;
using ObroRio.EasyAccess.Data.Model.Jobs;

namespace ObroRio.EasyAccess.Data.ReadStore.Jobs
{
    public static class Filters
    {
        /// <summary>
        /// Pending means every transfer of the change is Gescheitert or KeinBedarf. All over an
        /// empty set is true, so changes without transfers also count.
        /// </summary>
        public static IQueryable<EntityChange> IsPendingChange(this IQueryable<EntityChange> query)
        {
            return query.Where(
                e => e.JobTransfers.All(
                    jt =>
                    jt.JobTransferStatusId == (int)JobTransferStatus.Gescheitert
                    || jt.JobTransferStatusId == (int)JobTransferStatus.KeinBedarf));
        }
    }
}
