/*
 * Manages person groups and keeps group names unique and groups with members from being deleted.
 * Uniqueness is checked against unsaved groups tracked in the set's Local view and against stored
 * rows, and the same check backs both Validate/ValidateProperty (which collect errors) and
 * InsertOrUpdate (which throws). Deletion is guarded twice: CanDelete reports a validation error,
 * while Delete throws if the group still has members. Graph inserts are refused outright.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Globalization;
using System.Linq;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.People;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.People
{
    public class PersonGroupRepository : Repository<PersonGroup, int>, IPersonGroupRepository
    {
        /// <summary>
        /// Cached name of the Name property, compared against the name resolved from a property
        /// expression in ValidateProperty and used as the key of uniqueness errors.
        /// </summary>
        private readonly string namePropertyName;

        public PersonGroupRepository(IUnitOfWork unitOfWork, ILogger logger)
            : base(unitOfWork, logger)
        {
            namePropertyName = GetPropertyName<string>(p => p.Name);
        }

        public override ValidationResult<PersonGroup> CanDelete(PersonGroup entity)
        {
            ValidationResult<PersonGroup> returnValue = base.CanDelete(entity);

            // Queries people by foreign key rather than through the group's Members collection, so
            // it works even if members are not loaded.
            if (Context.People.Where(p => p.GroupId == entity.Id).Any())
            {
                returnValue.EntityValidationErrors.Add(ErrorMessages.GroupContainsMembers);
            }

            return returnValue;
        }


        public IDictionary<int, string> GetIdsAndNamesDictionary()
        {
            // Read-only lookup: AsNoTracking keeps these groups out of the change tracker, so they
            // do not show up in the Local checks of IsNameDuplicate.
            return GetDataSet().AsNoTracking().ToDictionary(pg => pg.Id, pg => pg.Name);
        }

        public override void Delete(int id)
        {
            // Throws instead of returning errors; callers wanting a soft check should call
            // CanDelete or HasPersonAssigned first.
            if (All.Where(pg => pg.Id == id).Any(pg => pg.Members.Any()))
            {
                throw new InvalidOperationException(ErrorMessages.GroupContainsMembers);
            }

            base.Delete(id);
        }

        public override void InsertOrUpdate(PersonGroup entity)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }

            // Same check as ValidateNameUniqueness, but here a duplicate aborts the save with an
            // exception.
            if (IsNameDuplicate(entity))
            {
                throw new InvalidOperationException(string.Format(CultureInfo.CurrentUICulture,
                    ErrorMessages.DuplicatePersonGroupName, entity.Name));
            }

            base.InsertOrUpdate(entity);
        }

        public override void InsertGraph(PersonGroup entity)
        {
            throw new NotSupportedException(ErrorMessages.PersonContextNotSupportedGraphRoot);
        }

        public override ValidationResult<PersonGroup> ValidateProperty(PersonGroup entity, 
            System.Linq.Expressions.Expression<Func<PersonGroup, object>> propertyDescriptor)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }
            if (propertyDescriptor == null)
            {
                throw new ArgumentNullException("propertyDescriptor");
            }

            ValidationResult<PersonGroup> validationResult = base.ValidateProperty(entity, propertyDescriptor);

            string propertyName = GetPropertyName(propertyDescriptor);
            // Only an expression resolving to Name triggers the uniqueness query; other properties
            // get base validation alone.
            if (propertyName == namePropertyName)
            {
                ValidateNameUniqueness(entity, validationResult);
            }

            return validationResult;
        }

        public override ValidationResult<PersonGroup> Validate(PersonGroup entity)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }

            ValidationResult<PersonGroup> validationResult = base.Validate(entity);
            ValidateNameUniqueness(entity, validationResult);
            
            return validationResult;
        }

        public bool HasPersonAssigned(int personGroupId)
        {
            return All.Where(pg => pg.Id == personGroupId).Any(pg => pg.Members.Any());
        }

        public IQueryable<PersonGroup> GetAllWithDetails()
        {
            return AllIncluding(pg => pg.Members);
        }

        private void ValidateNameUniqueness(PersonGroup entity, ValidationResult<PersonGroup> returnValue)
        {
            if (IsNameDuplicate(entity))
            {
                // Uniqueness failures are reported against the Name property, so UI bindings can
                // attach the message to that field.
                string validationErrorgMessage = string.Format(CultureInfo.CurrentUICulture, 
                    ErrorMessages.DuplicatePersonGroupName, entity.Name);
                returnValue.PropertyValidationErrors.Add(
                    new PropertyValidationError(namePropertyName, validationErrorgMessage));
            }
        }

        private bool IsNameDuplicate(PersonGroup entity)
        {
            // Non-short-circuit | runs both checks every time. The Local check catches other
            // unsaved groups (Id 0) with the same name; the store check catches saved rows other
            // than this one. Example: a new group "A" (Id 0) with a stored group Id 5 named "A" is
            // a duplicate; renaming group 5 to "A" again is not, since Id 5 is excluded.
            return
                GetDataSet().Local.Any(p => !ReferenceEquals(p, entity) && p.Id == 0 &&
                                            p.Name == entity.Name) |
                GetDataSet().Any(p => p.Id != entity.Id && p.Id != 0 && p.Name == entity.Name);
        }
    }
}
