/*
 * Repository for media depots that refuses to delete a depot still holding media and keeps depot
 * names unique regardless of case. InsertOrUpdate throws on a duplicate name, while Validate and
 * ValidateProperty record a Name error instead; all three share IsNameDuplicate. CanDelete reports
 * assigned media as an error, and Delete throws.
 */
using System;
using System.Linq;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Data.Model.Media;
using Utility.Logging;
using Medium = ObroRio.EasyAccess.Data.Model.Media.Medium;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Media
{
    public class MediaDepotRepository : Repository<MediaDepot, int>, IMediaDepotRepository
    {
        /// <summary>
        /// Resolved once in the constructor; ValidateProperty compares descriptors against it, and
        /// it keys the duplicate-name error.
        /// </summary>
        private readonly string namePropertyName;

        public MediaDepotRepository(IUnitOfWork unitOfWork, ILogger logger)
            : base(unitOfWork, logger)
        {
            namePropertyName = GetPropertyName<string>(p => p.Name);
        }

        public override ValidationResult<MediaDepot> CanDelete(MediaDepot entity)
        {
            ValidationResult<MediaDepot> returnValue = base.CanDelete(entity);
            // Any medium whose DepotId equals this depot's Id adds the error; nothing is thrown
            // here.
            if (Context.Media.Where(ap => ap.DepotId == entity.Id).Any())
            {
                returnValue.EntityValidationErrors.Add(ErrorMessages.DepotHasAssignedMedium);
            }

            return returnValue;
        }

       
        public override void Delete(int id)
        {
            // Unlike CanDelete, this follows the depot's MediaWithDepot navigation and throws
            // before base.Delete runs; an id that matches no depot passes straight to the base.
            if (All.Where(pg => pg.Id == id).Any(pg => pg.MediaWithDepot.Any()))
            {
                throw new InvalidOperationException(ErrorMessages.DepotHasAssignedMedium);
            }

            base.Delete(id);
        }

        public override void InsertOrUpdate(MediaDepot entity)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }
            // Checked before base.InsertOrUpdate, so a duplicate name never reaches the base
            // class.
            if (IsNameDuplicate(entity))
            {
                throw new InvalidOperationException(string.Format(System.Globalization.CultureInfo.CurrentUICulture, ErrorMessages.DuplicatePersonStatusName, entity.Name));
            }
            base.InsertOrUpdate(entity);
        }

        public override ValidationResult<MediaDepot> ValidateProperty(MediaDepot entity, System.Linq.Expressions.Expression<Func<MediaDepot, object>> propertyDescriptor)
        {
            ValidationResult<MediaDepot> returnValue = base.ValidateProperty(entity, propertyDescriptor);
            // Uniqueness runs only when the descriptor names the Name property; other properties
            // get the base checks alone.
            if (GetPropertyName(propertyDescriptor) == namePropertyName)
            {
                ValidateNameUniqueness(entity, returnValue);
            }
            return returnValue;
        }

        public override ValidationResult<MediaDepot> Validate(MediaDepot entity)
        {
            ValidationResult<MediaDepot> returnValue = base.Validate(entity);

            ValidateNameUniqueness(entity, returnValue);
            return returnValue;
        }

        private void ValidateNameUniqueness(MediaDepot entity, ValidationResult<MediaDepot> returnValue)
        {
            if (IsNameDuplicate(entity))
            {
                string errorMessage = string.Format(System.Globalization.CultureInfo.CurrentUICulture, ErrorMessages.DuplicatePersonStatusName, entity.Name);
                returnValue.PropertyValidationErrors.Add(new PropertyValidationError(namePropertyName, errorMessage));
            }
        }

        private bool IsNameDuplicate(MediaDepot entity)
        {
            // Only entities in the set's Local view are compared, and the entity itself is
            // excluded by reference; for example, "Main" and "main" clash under OrdinalIgnoreCase.
            return GetDataSet().Local.Any(p => !ReferenceEquals(p, entity) && string.Equals(p.Name, entity.Name, StringComparison.OrdinalIgnoreCase));
        }
    }
}
