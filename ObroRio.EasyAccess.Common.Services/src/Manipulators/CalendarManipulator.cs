/*
 * Exposes an ICalendarManager through the generic manipulator contract for Calendar. Each of the
 * five operations is a one-line pass-through to the matching calendar-specific manager method,
 * with no checks or changes of its own.
 */
using System;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.Calendars;

namespace ObroRio.EasyAccess.Common.Services.Manipulators
{
    public class CalendarManipulator : IEntityManipulator<Calendar, int>
    {
        /// <summary>
        /// Held for the object's lifetime and accepted without a null check, so a null manager
        /// fails only when an operation is first called.
        /// </summary>
        private readonly ICalendarManager manager;

        public CalendarManipulator(ICalendarManager calendarManager)
        {
            this.manager = calendarManager;
        }

        #region IEntityManipulator<Calendar,int> Members

        public Calendar CreateNew()
        {
            return this.manager.CreateNewCalendar();
        }

        public void InsertOrUpdate(Calendar calendar)
        {
            this.manager.InsertOrUpdateCalendar(calendar);
        }

        public ValidationResult<Calendar> ValidateProperty(Calendar entity, Expression<Func<Calendar, object>> propertyDescriptor)
        {
            return this.manager.ValidateCalendarProperty(entity, propertyDescriptor);
        }

        public ValidationResult<Calendar> Validate(Calendar entity)
        {
            return this.manager.ValidateCalendar(entity);
        }

        public void RevertChanges(object untypedEntity)
        {
            this.manager.RevertChanges(untypedEntity);
        }

        #endregion
    }
}
