using System.Linq;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Data.ReadStore.Media.Filters
{
    /// <summary>
    /// Filters the media queries of the read store share.
    /// </summary>
    public static class ManagementStatusFilter
    {
        /// <summary>
        /// Media still in use: delivered, in a depot or handed over. Lost, destroyed and defective
        /// media are left out.
        /// </summary>
        public static IQueryable<TMedium> ManagementStatusOk<TMedium>(this IQueryable<TMedium> query) where TMedium : Medium
        {
            return query.Where(
                m => m.MediumManagementStatusId == MediaManagementStatus.Delivered
                     || m.MediumManagementStatusId == MediaManagementStatus.Depot
                     || m.MediumManagementStatusId == MediaManagementStatus.HandedOver);
        }
    }
}
