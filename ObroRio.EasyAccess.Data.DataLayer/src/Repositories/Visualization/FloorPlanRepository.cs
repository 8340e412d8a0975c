/*
 * Repository for floor plans within a locking plan. It attaches an image to each new floor plan
 * and loads that image by floor plan Id.
 */
using System.Data.Entity;
using System.Linq;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Data.Model.Visualization;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Visualization
{
    public class FloorPlanRepository: RepositoryForLockingplan<FloorPlan, int>,
        IFloorPlanRepository
    {
        public FloorPlanRepository(IUnitOfWork unitOfWork, ILogger logger)
            : base(unitOfWork, logger)
        {
        }

        public override FloorPlan CreateNew()
        {
            FloorPlan floorPlan = base.CreateNew();
            floorPlan.FloorPlanImage = new FloorPlanImage();
            // Sets the back-reference so both sides of the floor plan and image link point at each
            // other before anything is saved.
            floorPlan.FloorPlanImage.ImageOf = floorPlan;
            return floorPlan;
        }

        /// <summary>
        /// An Id of 0 marks an unsaved floor plan.
        /// </summary>
        public bool IsEntityNew(FloorPlan entity)
        {
            return entity.Id.Equals(0) == true;
        }

        public FloorPlanImage GetFloorPlanImage(int floorPlanId)
        {
            // Returns null when no floor plan has this Id, or when that floor plan has no image.
            return
                All.Include(e => e.FloorPlanImage.ImageOf)
                    .Where(e => e.Id == floorPlanId)
                    .Select(e => e.FloorPlanImage)
                    .SingleOrDefault();
        }
    }
}
