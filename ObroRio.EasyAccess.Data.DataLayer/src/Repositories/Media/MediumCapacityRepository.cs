/*
 * Adds one capacity check to the generic validation of medium capacity entities, so a capacity
 * whose occupied blocks exceed its total block count is reported as invalid.
 */
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Media
{
    using System.Data.Entity;
    using System.Linq.Expressions;
    using Model.Media;
    using Validation;

    /// <summary>
    /// Represents repository for access to medium capacity entities.
    /// </summary>
    public class MediumCapacityRepository : Repository<MediumCapacity, int>, IMediumCapacityRepository
    {
        #region Constructor

        public MediumCapacityRepository(IUnitOfWork unitOfWork, ILogger logger) : base(unitOfWork, logger)
        {

        }        

        #endregion

        #region Methods

        public override ValidationResult<MediumCapacity> Validate(MediumCapacity entity)
        {
            // Base validation runs first, and its result is extended rather than replaced, so
            // errors from both sources are returned together.
            ValidationResult<MediumCapacity> result = base.Validate(entity);

            // Equal values pass: with BlockCount 8, OccupiedBlocks 8 is valid while 9 adds an
            // error.
            if (entity.OccupiedBlocks > entity.BlockCount)
            {
                // The error is entity-level rather than tied to one property, and the message
                // format is filled with an empty string as its only argument.
                result.EntityValidationErrors.Add(string.Format(ErrorMessages.MediumCapacityOccupiedSpaceIsHigherThanCapacity, string.Empty));
            }

            return result;
        }

        #endregion
    }
}
