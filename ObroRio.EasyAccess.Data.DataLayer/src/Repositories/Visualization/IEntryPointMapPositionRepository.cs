/*
 * Declares entry point map position queries within a locking plan, returning all positions with
 * details or only those on one floor plan.
 */
using System.Linq;
using ObroRio.EasyAccess.Data.Model.Visualization;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Visualization
{
    public interface IEntryPointMapPositionRepository : IRepositoryForLockingplan<EntryPointMapPosition, int>
    {
        IQueryable<EntryPointMapPosition> GetAllForLockingPlanWithDetails(int lockingPlanId);

        IQueryable<EntryPointMapPosition> GetAllForLockingPlanForFloorPlan(int lockingPlanId, int floorPlanId);

        /// <summary>
        /// Even a single position is returned as a query rather than as an entity.
        /// </summary>
        IQueryable<EntryPointMapPosition> GetEntryPointMapPosition(int entryPointMapPositionId);

        bool IsEntityNew(EntryPointMapPosition entity);
    }
}
