/*
 * Connects an ICalendarManager to the generic entity manipulator and validator contracts for
 * CalendarDetail. Generic editing code can then create, validate, save and revert calendar details
 * without knowing which manager serves them. Each member is a single pass-through call to the one
 * manager field. Results and exceptions come back exactly as the manager produces them.
 */
using System;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.Calendars;

namespace ObroRio.EasyAccess.Common.Services.Manipulators
{
    public class CalendarDetailManipulator : IEntityManipulator<CalendarDetail, int>,
                                             IEntityValidator<CalendarDetail, int>
    {
        private readonly ICalendarManager manager;

        public CalendarDetailManipulator(ICalendarManager calendarManager)
        {
            manager = calendarManager;
        }

        public CalendarDetail CreateNew()
        {
            return manager.CreateNewCalendarDetail();
        }

        public void InsertOrUpdate(CalendarDetail calendarDetail)
        {
            manager.InsertOrUpdateCalendarDetail(calendarDetail);
        }

        public ValidationResult<CalendarDetail> ValidateProperty(CalendarDetail entity,
                                                                 Expression<Func<CalendarDetail, object>>
                                                                     propertyDescriptor)
        {
            return manager.ValidateCalendarDetailProperty(entity, propertyDescriptor);
        }

        public ValidationResult<CalendarDetail> Validate(CalendarDetail entity)
        {
            return manager.ValidateCalendarDetail(entity);
        }

        /// <summary>
        /// The untyped object is passed on without a cast or a check. Which objects can be reverted
        /// is decided entirely by the calendar manager.
        /// </summary>
        public void RevertChanges(object untypedEntity)
        {
            manager.RevertChanges(untypedEntity);
        }
    }
}
