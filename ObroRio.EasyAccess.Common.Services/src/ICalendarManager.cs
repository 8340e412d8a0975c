/*
 * Declares the calendar operations: loading calendars with their details, locking plan or assigned
 * electronic components, and creating, saving, validating, reverting and deleting calendars,
 * calendar details and holiday types. It also lists the electronic components tied to a calendar.
 * Each of the three entity kinds has an IEntityManipulator keyed by int, next to Create,
 * InsertOrUpdate, Validate and Revert members that together trace the edit lifecycle of a new or
 * changed entity. Checks report through ValidationResult values typed to the entity being checked.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Data.Model.Calendars;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;

namespace ObroRio.EasyAccess.Common.Services
{
    public interface ICalendarManager
    {
        /// <summary>
        /// The manipulators are keyed by int, the same id type that
        /// GetCalendarWithDetailsAndLockingPlan, GetCalendarHolidayType and DeleteCalendar take.
        /// </summary>
        IEntityManipulator<Calendar, int> CalendarManipulator { get; }
        IEntityManipulator<CalendarDetail, int> CalendarDetailManipulator { get; }
        IEntityManipulator<CalendarHolidayType, int> CalendarHolidayTypeManipulator { get; }
        /// <summary>
        /// Takes an untyped object, so one member can receive a calendar, a detail or a holiday
        /// type; RevertCalendarDetailChanges is the typed form for details.
        /// </summary>
        void RevertChanges(object entity);
        IEnumerable<Calendar> GetAllCalendarWithDetailsForCurrentLockingPlan();
        IEnumerable<Calendar> GetAllCalendarWithDetailsForLockingPlan(int lockingplanId);
        Calendar GetCalendarWithDetailsAndLockingPlan(int id);
        Calendar GetCalendarWithDetailsAndAssignedComponents(int id);
        Calendar CreateNewCalendar();
        CalendarHolidayType CreateNewCalendarHolidayType();
        IEnumerable<CalendarHolidayType> GetAllCalendarHolidayTypes();
        CalendarHolidayType GetCalendarHolidayType(int holidayTypeId);
        void InsertOrUpdateCalendar(Calendar calendar);
        void InsertOrUpdateCalendarHolidayType(CalendarHolidayType calendarHolidayType);
        ValidationResult<Calendar> ValidateCalendar(Calendar calendar);
        ValidationResult<CalendarHolidayType> ValidateCalendarHolidayType(CalendarHolidayType calendarHolidayType);
        /// <summary>
        /// propertyDescriptor is a lambda selecting one property, boxed to object so value-type
        /// properties also fit, which lets a single field be checked without validating the whole
        /// calendar.
        /// </summary>
        ValidationResult<Calendar> ValidateCalendarProperty( Calendar calendar, Expression<Func<Calendar, object>> propertyDescriptor);
        ValidationResult<CalendarHolidayType> ValidateCalendarHolidayTypeProperty(CalendarHolidayType calendarHolidayType, Expression<Func<CalendarHolidayType, object>> propertyDescriptor);
        CalendarDetail CreateNewCalendarDetail();
        void InsertOrUpdateCalendarDetail(CalendarDetail calendarDetail);
        /// <summary>
        /// Unlike CanDeleteCalendar, which returns a ValidationResult&lt;Calendar&gt;, the detail
        /// check answers with a plain bool.
        /// </summary>
        bool CanDeleteCalendarDetail(CalendarDetail calendarDetail);
        void DeleteCalendarDetail(CalendarDetail calendarDetail);
        void RevertCalendarDetailChanges(CalendarDetail calendarDetail);
        ValidationResult<CalendarDetail> ValidateCalendarDetail(CalendarDetail calendarDetail);
        ValidationResult<CalendarDetail> ValidateCalendarDetailProperty(CalendarDetail calendarDetail, Expression<Func<CalendarDetail, object>> propertyDescriptor);
        IEnumerable<ElectronicComponent> GetAllElectronicComponentForCalendar(int calendarId);
        IEnumerable<int> GetAllElectronicComponentIdForCalendar(int calendarId);
        IEnumerable<ElectronicComponent> GetAllUnAssignedElectronicComponentForCalendar();
        IEnumerable<ElectronicComponent> GetAllElectronicComponentForCalendarFillAssignedComponents(int calendarId);
        ValidationResult<Calendar> CanDeleteCalendar(Calendar entity);
        void DeleteCalendar(int id);
        /// <summary>
        /// refresh defaults to false, so a call without arguments passes false; the result maps int
        /// ids to string names.
        /// </summary>
        IDictionary<int, string> GetHolidayTypeIdsAndNames(bool refresh = false);
        IDictionary<int, string> GetCalendarIdsAndNames(bool refresh = false);
        void ReloadCalendar(Calendar entity);
        IEnumerable<int> GetAffectedElectronicComponentIdForCalendar(int calendarId);
        IEnumerable<HolidayType> GetAllHolidayTypesDetails();
    }
}
