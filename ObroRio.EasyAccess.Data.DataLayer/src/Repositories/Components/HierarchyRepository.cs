/*
 * Stores hierarchy nodes of a locking plan and limits how deeply they may nest. Validation walks
 * the Parent chain of the passed node. Delete(Hierarchy) removes the given entity object itself
 * instead of looking it up by id.
 */
using System.Collections.Generic;
using ObroRio.EasyAccess.Data.DataLayer.Extensions;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.Components;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Components
{
    public class HierarchyRepository : RepositoryForLockingplan<Hierarchy, int>, IHierarchyRepository
    {
        public HierarchyRepository(IUnitOfWork unitOfWork, ILogger logger) : base(unitOfWork, logger)
        {
        }

        public override ValidationResult<Hierarchy> Validate(Hierarchy entity)
        {
            var validationResult = base.Validate(entity);

            // The node itself is level 1, and each Parent reached adds one. Example: node, parent,
            // grandparent and great-grandparent give 4, which passes; one more ancestor gives 5
            // and an error.
            var currentLevel = 1;
            var parent = entity.Parent;
            while (parent != null)
            {
                parent = parent.Parent;
                currentLevel = currentLevel + 1;
            }

            const int lastLevel = 4;
            if (currentLevel > lastLevel)
            {
                var error = string.Format(ErrorMessages.HierarchyLevelError, lastLevel,
                    entity.Name, currentLevel);
                validationResult.EntityValidationErrors.Add(error);
            }

            return validationResult;
        }

        public void Delete(Hierarchy entity)
        {
            GetDataSet().Remove(entity);
        }
    }
}
