using System;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.Calendars;

namespace ObroRio.EasyAccess.Common.Services.Manipulators
{
    /// <summary>
    /// Encapsulates the creation and manipulation of <see cref="CalendarHolidayType"/> entities.
    /// </summary>
    public class CalendarHolidayTypeManipulator : IEntityManipulator<CalendarHolidayType, int>, IEntityValidator<CalendarHolidayType, int>
    {
        /// <summary>
        /// This is the general calendar manager, not one limited to holiday types, which is why
        /// every call below uses a method named for holiday types.
        /// </summary>
        private readonly ICalendarManager manager;

        /// <summary>
        /// Initializes a new instance of the <see cref="CalendarHolidayTypeManipulator"/> class.
        /// </summary>
        /// <param name="calendarHolidayTypeManager">The calendar holiday type manager to use for manipulating the holiday type.</param>
        public CalendarHolidayTypeManipulator(ICalendarManager calendarHolidayTypeManager)
        {
            // The manager is stored without a null check, so a null argument fails only on first
            // use.
            this.manager = calendarHolidayTypeManager;
        }

        /// <summary>
        /// Creates a new <see cref="CalendarHolidayType"/> entity.
        /// </summary>
        /// <returns>The newly created entity.</returns>
        public CalendarHolidayType CreateNew()
        {
            // The holiday-type-specific factory on the calendar manager is used, not a generic
            // CreateNew.
            return this.manager.CreateNewCalendarHolidayType();
        }

        /// <summary>
        /// Inserts or updates an entity.
        /// </summary>
        /// <param name="calendarHolidayType">The <see cref="CalendarHolidayType"/> entity to insert or update.</param>
        public void InsertOrUpdate(CalendarHolidayType calendarHolidayType)
        {
            // One call covers both new and existing holiday types. The calendar manager decides
            // whether to insert or update.
            this.manager.InsertOrUpdateCalendarHolidayType(calendarHolidayType);
        }

        /// <summary>
        /// Validates the property of the given entity.
        /// </summary>
        /// <param name="entity">The <see cref="CalendarHolidayType"/> entity to validate.</param>
        /// <param name="propertyDescriptor">References the property to validate.</param>
        /// <returns>The <see cref="ValidationResult"/> for the validation.</returns>
        public ValidationResult<CalendarHolidayType> ValidateProperty(CalendarHolidayType entity, Expression<Func<CalendarHolidayType, object>> propertyDescriptor)
        {
            // The property expression is forwarded unchanged to the holiday-type property check.
            return this.manager.ValidateCalendarHolidayTypeProperty(entity, propertyDescriptor);
        }

        /// <summary>
        /// Validates the given entity.
        /// </summary>
        /// <param name="entity">The <see cref="CalendarHolidayType"/> entity to validate.</param>
        public ValidationResult<CalendarHolidayType> Validate(CalendarHolidayType entity)
        {
            // The manager's validation result is returned directly, and the caller handles any
            // failures.
            return this.manager.ValidateCalendarHolidayType(entity);
        }

        /// <summary>
        /// Resets all changes for the given entity.
        /// </summary>
        /// <remarks>Use this only for existing entities.</remarks>
        /// <param name="untypedEntity">The entity to reset.</param>
        public void RevertChanges(object untypedEntity)
        {
            // The untyped object is passed on without a cast. Unlike the floor plan and map
            // position adapters, a wrong type is not rejected here and reaches the calendar
            // manager unchanged.
            this.manager.RevertChanges(untypedEntity);
        }
    }
}
