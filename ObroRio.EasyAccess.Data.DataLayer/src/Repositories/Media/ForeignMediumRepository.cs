/*
 * Repository for ForeignMedium entities that adds one validation rule to its base: a foreign
 * medium must carry a non-empty ForeignDesignationCode.
 */
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.Media;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Media
{
    public class ForeignMediumRepository : RepositoryForLockingplan<ForeignMedium, int>, IForeignMediaRepository
    {
        public ForeignMediumRepository(IUnitOfWork unitOfWork, ILogger logger)
            : base(unitOfWork, logger)
        {
        }

        public override ValidationResult<ForeignMedium> Validate(ForeignMedium entity)
        {
            // Base rules run first and this check only appends to their result, so errors from
            // both are reported together.
            ValidationResult<ForeignMedium> returnValue = base.Validate(entity);
            if (string.IsNullOrEmpty(entity.ForeignDesignationCode))
            {
                // Both null and "" fail; the error is keyed by the property name resolved from the
                // lambda.
                returnValue.PropertyValidationErrors.Add(new PropertyValidationError(PropertyHelper.GetPropertyName<ForeignMedium, string>(em => em.ForeignDesignationCode), ErrorMessages.ForeignDesignationCodeEmpty));
            }
            return returnValue;
        }

    }
}
