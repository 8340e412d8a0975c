/*
 * Manages people, keeping non-empty personal IDs unique and refusing deletion of people who still
 * have media. New people are created with an empty Photo attached. The personal ID check looks at
 * unsaved people in the Local view and at stored rows, and feeds both Validate and
 * ValidateProperty. CanDelete reports media and locking plans as errors; Delete throws only on
 * media.
 */
using System;
using System.Data.Entity;
using System.Globalization;
using System.Linq;
using ObroRio.EasyAccess.Data.DataLayer.Extensions;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.People;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.People
{
    public class PersonRepository : Repository<Person, int>, IPersonRepository
    {
        private readonly string personalIdPropertyName;

        public PersonRepository(IUnitOfWork unitOfWork, ILogger logger)
            : base(unitOfWork, logger)
        {
            // Cached name of PersonalId, matched against ValidateProperty's expression and used as
            // the key of its validation error.
            personalIdPropertyName = GetPropertyName<string>(p => p.PersonalId);
        }

        public override Person CreateNew()
        {
            Person result = base.CreateNew();
            
            // Every new person starts with its own Photo instance, so callers can set image data
            // without a null check.
            result.Photo = new Photo();
            
            return result;
        }

        public override ValidationResult<Person> CanDelete(Person entity)
        {
            ValidationResult<Person> returnValue = base.CanDelete(entity);

            if (Context.Media.Any(m => m.PersonId == entity.Id))
            {
                returnValue.EntityValidationErrors.Add(ErrorMessages.PersonHasMedia);
            }

            // Locking plans are checked through the navigation property, limited to this person's
            // Id.
            if (All.Any(p=> p.Id == entity.Id && p.LockingPlans.Any()))
            {
                returnValue.EntityValidationErrors.Add(ErrorMessages.PersonHasLockingPlan);
            }

            return returnValue;
        }

        public override void Delete(int id)
        {
            // Find returns the tracked instance if present, otherwise loads it; an unknown id
            // leaves nothing to remove and the method returns silently.
            Person person = GetDataSet().Find(id);

            if (person != null)
            {
                if (Context.Media.Where(m => m.PersonId == id).Any())
                {
                    throw new InvalidOperationException(ErrorMessages.PersonHasMedia);
                }

                // Removes straight from the set without calling base.Delete.
                GetDataSet().Remove(person);
            }
        }

        public override ValidationResult<Person> ValidateProperty(Person entity, 
            System.Linq.Expressions.Expression<Func<Person, object>> propertyDescriptor)
        {
            ValidationResult<Person> validationResult = base.ValidateProperty(entity, propertyDescriptor);

            string propertyName = GetPropertyName(propertyDescriptor);
            if (propertyName == personalIdPropertyName)
            {
                ValidatePersonalIdUniqueness(entity, validationResult);
            }

            return validationResult;
        }

        public override ValidationResult<Person> Validate(Person entity)
        {
            ValidationResult<Person> validationResult = base.Validate(entity);
            ValidatePersonalIdUniqueness(entity, validationResult);

            return validationResult;
        }

        private void ValidatePersonalIdUniqueness(Person entity,
            ValidationResult<Person> returnValue)
        {
            // A null or empty PersonalId is never treated as a duplicate, so any number of people
            // may leave it blank. The | evaluates both sides: the Local check compares against
            // other unsaved people (Id 0), the store check against saved people other than this
            // one.
            if ((!string.IsNullOrEmpty(entity.PersonalId) && 
                GetDataSet().Local.Any(p => !ReferenceEquals(p, entity) && p.Id == 0 &&
                                            p.PersonalId == entity.PersonalId)) |
                (!string.IsNullOrEmpty(entity.PersonalId) &&
                GetDataSet().Any(p => p.Id != entity.Id && p.Id != 0 && p.PersonalId == entity.PersonalId)))
            {
                string validationErrorgMessage = string.Format(CultureInfo.CurrentUICulture,
                    ErrorMessages.DuplicatePersonalId, entity.PersonalId);
                returnValue.PropertyValidationErrors.Add(
                    new PropertyValidationError(personalIdPropertyName, validationErrorgMessage));
            }
        }        

        public IQueryable<Person> AllWithDetails()
        {
            // Eager-loads media, group, status and locking plans so callers can read them without
            // further lazy loads.
            return AllIncluding(p => p.AssignedMedia, p => p.Group, p=> p.Status, p => p.LockingPlans);
        }

        public Photo GetPhoto(int personId)
        {
            // Projects just the photo; yields null when no person has that id or the person has no
            // photo.
            return All.Where(e => e.Id == personId)
                .Include(e => e.Photo)
                .Select(e => e.Photo)
                .SingleOrDefault();
        }
    }
}
