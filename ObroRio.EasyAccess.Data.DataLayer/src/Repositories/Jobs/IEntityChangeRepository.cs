/*
 * Queries entity change records in several slices: all, per transfer target kind, per locking
 * plan, unfinished per locking plan and job type, and pending for given target ids.
 * PrepareDeleteEntityChanges takes a list of ids. IUnitOfWork.BulkInsert takes these records in
 * bulk.
 */
using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Data.Model.Jobs;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Jobs
{
    public interface IEntityChangeRepository : IRepository<EntityChange, int>
    {
        IQueryable<EntityChange> GetAll();
        IQueryable<EntityChange> GetAllForComponentJobTransfer();
        IQueryable<EntityChange> GetAllForMediumJobTransfer();
        IQueryable<EntityChange> GetAllForUiuJobTransfer();
        IQueryable<EntityChange> GetAllForUiuDevice();
        IQueryable<EntityChange> GetAllForVntJobTransfer();
        IQueryable<EntityChange> GetAllForSepJobTransfer();
        IQueryable<EntityChange> AllForLockingPlan(int lockingPlanId);

        IQueryable<EntityChange> AllPlainForLockignplan(int lockingPlanId);

        IQueryable<EntityChange> AllUnfinishedForLockingPlan(int lockingPlanId, int jobTypeId);

        void PrepareDeleteEntityChanges(IList<int> entityChangeIds);

        /// <summary>
        /// Each of the four target ids is nullable, so a call can leave any of them null.
        /// </summary>
        IQueryable<EntityChange> GetAllPendingForJobTransfer(int? mediumId, int? componentId, int? uiuId,
                                                             int? vntDeviceId);
    }
}
