/*
 * Repository for entry point map positions within a locking plan. Its read methods build on one
 * private query that eagerly loads the floor plan, the entry point and the entry point's
 * electronic component, then narrow it by floor plan or Id as needed. Validate extends the base
 * checks by requiring that no two positions share the same X and Y on one floor plan.
 */
using System;
using System.Linq;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Data.Model.Visualization;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Visualization
{
    public class EntryPointMapPositionRepository : RepositoryForLockingplan<EntryPointMapPosition, int>,
                                           IEntryPointMapPositionRepository
    {
        public EntryPointMapPositionRepository(IUnitOfWork unitOfWork, ILogger logger)
            : base(unitOfWork, logger)
        {
        }

        public IQueryable<EntryPointMapPosition> GetAllForLockingPlanWithDetails(int lockingPlanId)
        {
            return AllForLockingPlanWithDetails(lockingPlanId);
        }

        public IQueryable<EntryPointMapPosition> GetAllForLockingPlanForFloorPlan(int lockingPlanId,
                                                                           int floorPlanId)
        {
            var result = AllForLockingPlanWithDetails(lockingPlanId);
            // Filtering after the includes keeps the eager loading, and the query stays deferred
            // until it is enumerated.
            result = result.Where(mp => mp.FloorPlanId == floorPlanId);

            if (Logger.IsTraceEnabled)
            {
                // For an Entity Framework query the string form is its generated SQL, so trace
                // logging shows the statement; ToString is called only when trace is enabled.
                Logger.Trace(result.ToString());
            }

            return result;
        }

        public IQueryable<EntryPointMapPosition> GetEntryPointMapPosition(int entryPointMapPositionId)
        {
            return All.Where(ap => ap.Id.Equals(entryPointMapPositionId));
        }

        public bool IsEntityNew(EntryPointMapPosition entity)
        {
            // An Id of 0 means the position has not been saved yet.
            return entity.Id.Equals(0) == true;
        }

        #region Helpers

        private IQueryable<EntryPointMapPosition> AllForLockingPlanWithDetails(int lockingPlanId)
        {
            return
                AllForLockingplanIncluding(lockingPlanId, mp => mp.FloorPlan, ap => ap.EntryPoint, ec => ec.EntryPoint.ElectronicComponent);
        }

        private void ValidateCoordinateUniqueness(EntryPointMapPosition entity,
            ValidationResult<EntryPointMapPosition> result,
            bool alwaysFresh = false)
        {
            bool duplicateFound;

            if (alwaysFresh)
            {
                // The database branch excludes the entity by Id and matches any stored position on
                // the same floor plan with equal X and Y.
                duplicateFound =
                    GetDataSet().Any(
                        p => p.Id != entity.Id &&
                             p.X == entity.X &&
                             p.Y == entity.Y &&
                             p.FloorPlanId == entity.FloorPlanId);
            }
            else
            {
                // The in-memory branch looks only at tracked positions and excludes the entity by
                // reference, so an unsaved position does not count itself.
                duplicateFound =
                    GetDataSet().Local.Where(ap => ap.FloorPlanId == entity.FloorPlanId)
                                .Any(p => p != entity &&
                                        p.X == entity.X &&
                                        p.Y == entity.Y);
            }

            if (duplicateFound)
            {
                // The same message goes to both X and Y, so each coordinate field carries the
                // error.
                result.PropertyValidationErrors.Add(
                    new PropertyValidationError(GetPropertyName((EntryPointMapPosition p) => p.X),
                        ErrorMessages.CoordinatesPerFloorPlanMustBeUnique));
                result.PropertyValidationErrors.Add(
                    new PropertyValidationError(GetPropertyName((EntryPointMapPosition p) => p.Y),
                        ErrorMessages.CoordinatesPerFloorPlanMustBeUnique));
            }
        }

        #endregion

        #region Overrides of RepositoryForLockingplan<EntryPointMapPosition,int>

        public override ValidationResult<EntryPointMapPosition> Validate(EntryPointMapPosition entity)
        {
            ValidationResult<EntryPointMapPosition> result = base.Validate(entity);
            // Passing true selects the database query, so positions saved outside this context are
            // also checked.
            ValidateCoordinateUniqueness(entity, result, true);
            return result;
        }

        #endregion
    }
}
