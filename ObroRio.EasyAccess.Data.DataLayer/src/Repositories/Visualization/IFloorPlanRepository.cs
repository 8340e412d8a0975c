/*
 * Declares floor plan access within locking plans: a queryable of all plans, a new-entity check,
 * and image lookup by id.
 */
using System.Linq;
using ObroRio.EasyAccess.Data.Model.Visualization;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Visualization
{
    public interface IFloorPlanRepository : IRepositoryForLockingplan<FloorPlan, int>
    {
        IQueryable<FloorPlan> All { get; }

        bool IsEntityNew(FloorPlan entity);

        FloorPlanImage GetFloorPlanImage(int floorPlanId);
    }
}
