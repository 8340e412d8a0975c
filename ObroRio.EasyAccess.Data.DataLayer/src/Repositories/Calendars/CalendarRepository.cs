using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.Calendars;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Jobs;
using System.Linq;
using System;
using System.Linq.Expressions;
using System.Globalization;
using Calendar = ObroRio.EasyAccess.Data.Model.Calendars.Calendar;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Calendars
{
    /// <summary>
    /// Repository for calendars of one locking plan; names must be unique within a locking plan,
    /// and deletion is refused while a calendar is in use.
    /// </summary>
    public class CalendarRepository : RepositoryForLockingplan<Calendar, int>, ICalendarRepository
    {
        private readonly string namePropertyName;

        public CalendarRepository(IUnitOfWork unitOfWork, ILogger logger)
            : base(unitOfWork, logger)
        {
            // Name of the Name property, cached once so property validation can tell when the name
            // is being validated and errors can be attached to it.
            this.namePropertyName = this.GetPropertyName((Calendar p) => p.Name);
        }

        public IQueryable<Calendar> GetAllForLockingPlanWithDetailsAndLockingPlan(int lockingPlanId)
        {
            return this.AllForLockingplanIncluding(lockingPlanId, d => d.Lockingplan, d => d.Details);
        }

        public IQueryable<Calendar> GetAllForLockingPlanWithDetailsAndAssignedComponents(int lockingPlanId)
        {
            return this.AllForLockingplanIncluding(lockingPlanId, d => d.AssignedComponents, d => d.Details);
        }

        //property: -
        //            entity <> null : validation errors
        //            entity.Id != default: check calendar assigned to component
        //            entity.Id != default: check calendar assigned to pending or transferred job
        //meaning: check dependencies before deleting
        //defaults: return a valid model
        public override ValidationResult<Calendar> CanDelete(Calendar entity)
        {
            // Can't delete the calendar if there is a component using this calendar.
            var returnValue = base.CanDelete(entity);

            // Queries the store by id, so components assigned only in memory and not yet saved are
            // not seen here.
            if (this.All.Where(c => c.Id == entity.Id).Any(c => c.AssignedComponents.Any()))
                returnValue.EntityValidationErrors.Add(ErrorMessages.CalendarHasAssignedComponent);

            // Can't delete the calendar if there is a pending or transferred job using this calendar.
            var entityIdString = entity.Id.ToString(CultureInfo.InvariantCulture);
            // Pending or transferred changes hold ids as invariant-culture strings; a change of
            // type 214 that names this calendar as its old or new value blocks deletion.
            if (this.GetPendingOrTransferredEntityChanges()
                .Any(ch => ch.ChangeTypeId == 214 && (ch.OriginalValue == entityIdString || ch.NewValue == entityIdString)))
                returnValue.EntityValidationErrors.Add(ErrorMessages.CalendarIsUsedInPendingOrTransferredJob);

            return returnValue;
        }

        /// <summary>
        /// Throws rather than returning errors, so callers should run CanDelete first; pending job
        /// references are not checked here.
        /// </summary>
        public override void Delete(int id)
        {
            //  Can't delete the calendar if it is being used by a component.
            if (this.All.Where(c => c.Id == id).Any(c => c.AssignedComponents.Any()))
                throw new InvalidOperationException(ErrorMessages.CalendarHasAssignedComponent);

            base.Delete(id);
        }

        public override ValidationResult<Calendar> ValidateProperty(
            Calendar entity,
            Expression<Func<Calendar, object>> propertyDescriptor)
        {
            if (entity == null)
                throw new ArgumentNullException("entity");
            if (propertyDescriptor == null)
                throw new ArgumentNullException("propertyDescriptor");

            var returnValue = base.ValidateProperty(entity, propertyDescriptor);

            var errorPropertyName = this.GetPropertyName(propertyDescriptor);

            // The uniqueness check only runs when the Name property itself is validated; other
            // properties get only the base rules.
            if (errorPropertyName == this.namePropertyName)
                this.ValidateNameUniqueness(entity, returnValue);

            return returnValue;
        }

        public override ValidationResult<Calendar> Validate(
            Calendar entity)
        {
            if (entity == null)
                throw new ArgumentNullException("entity");

            var returnValue = base.Validate(entity);

            // Full validation always adds the uniqueness check on top of the base rules.
            this.ValidateNameUniqueness(entity, returnValue);

            return returnValue;
        }

        /// <summary>
        /// Adds one error to the Name property, formatted in the UI culture with the duplicated
        /// name.
        /// </summary>
        private void ValidateNameUniqueness(Calendar entity, ValidationResult<Calendar> returnValue)
        {
            if (this.IsNameDuplicate(entity))
            {
                var message = string.Format(CultureInfo.CurrentUICulture, ErrorMessages.DuplicateCalendarName, entity.Name);
                returnValue.PropertyValidationErrors.Add(new PropertyValidationError(this.namePropertyName, message));
            }
        }

        /// <summary>
        /// Unsaved entities (Id 0) are matched in the local cache and saved ones in the database,
        /// each limited to the same locking plan. Non-short-circuit | means both lookups always
        /// run.
        /// </summary>
        private bool IsNameDuplicate(Calendar entity)
        {
            return this.GetDataSet().Local.Any(
                    p =>
                    p != entity && p.Id == default(int) && p.LockingplanId == entity.LockingplanId && p.Name == entity.Name)
                | this.GetDataSet().Any(p => p.Id != entity.Id && p.Id != default(int) && p.LockingplanId == entity.LockingplanId && p.Name == entity.Name);
        }

        /// <summary>
        /// When reloading a calendar from db, we have to refresh the details too.
        /// The calendar is usually modified in software, especially in calendar editor.
        /// To get the updated details, we have to refresh context, query calendar details again and add them to entity.
        /// </summary>
        /// <param name="entity"></param>
        protected override void OnReloadEntity(Calendar entity)
        {
            base.OnReloadEntity(entity);

            // Details must be refreshed first, or the context would hand back stale tracked
            // instances instead of the database values.
            this.RefreshContext(entity.Details);
            entity.Details = Context.CalendarDetails.Where(cd => cd.CalendarId == entity.Id).ToList();
        }
    }
}
