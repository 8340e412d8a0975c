using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ObroRio.EasyAccess.Common.Core.Firmware;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Services.Manipulators;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Calendars;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Components;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Jobs;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.Calendars;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Jobs;
using Calendar = ObroRio.EasyAccess.Data.Model.Calendars.Calendar;

namespace ObroRio.EasyAccess.Common.Services
{
    /// <summary>
    /// Class with basic operation to manipulate with <see cref="Calendar"/>.
    /// </summary>
    public class CalendarManager : ICalendarManager
    {
        private readonly ICalendarRepository calendarRepository;
        private readonly ICalendarDetailRepository calendarDetailRepository;
        private readonly IComponentsRepository componentRepository;
        private readonly IHolidayTypeRepository holidayTypeRepository;
        private readonly ICalendarHolidayTypeRepository calendarHolidayTypeRepository;
        private readonly IEntityChangeRepository entityChanges;
        private readonly IComponentsFirmware componentsFirmware;
        private readonly ICurrentUserManager userManager;

        /// <summary>
        /// delivers some cached values
        /// </summary>
        private IDictionary<int, string> preloadedHolidayTypes;
        private IDictionary<int, string> preloadedStandardAndFocusHolidayTypes;
        private IDictionary<int, string> preloadedCalendarNames;

        /// <summary>
        /// Initializes a new instance of the <see cref="CalendarManager"/> class.
        /// </summary>
        /// <param name="calendarRepository">The calendar repository.</param>
        /// <param name="calendarDetailRepository">calendar detail repository.</param>
        /// <param name="componentRepository">The electronic component repository.</param>
        /// <param name="userManager">The current user manager.</param>
        /// <param name="holidayTypeRepository">holiday type repository.</param>
        /// <param name="componentsFirmware">components firmware.</param>
        /// <param name="entityChanges">entity change.</param>
        /// <param name="calendarHolidayTypeRepository">calendar holiday type repository.</param>
        public CalendarManager(
            ICalendarRepository calendarRepository,
            ICalendarDetailRepository calendarDetailRepository,
            IComponentsRepository componentRepository,
            ICurrentUserManager userManager,
            IHolidayTypeRepository holidayTypeRepository,
            IComponentsFirmware componentsFirmware,
            IEntityChangeRepository entityChanges,
            ICalendarHolidayTypeRepository calendarHolidayTypeRepository)
        {
            this.calendarRepository = calendarRepository;
            this.calendarDetailRepository = calendarDetailRepository;
            this.userManager = userManager;
            this.componentRepository = componentRepository;
            this.holidayTypeRepository = holidayTypeRepository;
            this.componentsFirmware = componentsFirmware;
            this.entityChanges = entityChanges;
            this.calendarHolidayTypeRepository = calendarHolidayTypeRepository;
            // The manipulators receive this instance, so they are created only after every
            // repository field has been set.
            CalendarManipulator = new CalendarManipulator(this);
            CalendarDetailManipulator = new CalendarDetailManipulator(this);
            CalendarHolidayTypeManipulator = new CalendarHolidayTypeManipulator(this);
        }

        /// <summary>
        /// Gets the calendar scope operations
        /// </summary>
        public IEntityManipulator<Calendar, int> CalendarManipulator { get; private set; }

        /// <summary>
        /// Gets the calendar detail scope operations
        /// </summary>
        public IEntityManipulator<CalendarDetail, int> CalendarDetailManipulator { get; private set; }
        
        /// <summary>
        /// Gets the calendar holiday type manipulator
        /// </summary>
        public IEntityManipulator<CalendarHolidayType, int> CalendarHolidayTypeManipulator { get; private set; }

        /// <summary>
        /// Get all calendars with details for current locking plan.
        /// </summary>
        /// <returns>List of <see cref="Calendar"/> with <see cref="Calendar.Details"/> loaded.</returns>
        public IEnumerable<Calendar> GetAllCalendarWithDetailsForCurrentLockingPlan()
        {
            var id = userManager.GetCurrentLockingplanId();
            return GetAllCalendarWithDetailsForLockingPlan(id);
        }

        /// <summary>
        /// Get all calendars with details for given locking plan.
        /// </summary>
        /// <param name="lockingplanId">The locking plan id.</param>
        /// <returns>List of <see cref="Calendar"/> with <see cref="Calendar.Details"/> loaded.</returns>
        public IEnumerable<Calendar> GetAllCalendarWithDetailsForLockingPlan(int lockingplanId)
        {
            // ToList runs the query once here so callers receive a materialised list rather than a
            // deferred query.
            return calendarRepository.GetAllForLockingPlanWithDetailsAndLockingPlan(lockingplanId).ToList();
        }

        /// <summary>
        /// Gets calendar for current locking plan with details and locking plan loaded.
        /// </summary>
        /// <param name="id">calendar id</param>
        /// <returns><see cref="Calendar"/> or null if  calendar with <paramref name="id"/> was not found</returns>
        public Calendar GetCalendarWithDetailsAndLockingPlan(int id)
        {
            var lockingplanId = userManager.GetCurrentLockingplanId();
            // The lookup is limited to the current locking plan, so an id from another plan yields
            // null even when the calendar exists.
            return calendarRepository.GetAllForLockingPlanWithDetailsAndLockingPlan(lockingplanId).FirstOrDefault(c => c.Id == id);
        }

        /// <summary>
        /// Gets calendar for current locking plan with details and electronic components
        /// </summary>
        /// <param name="id">calendar id</param>
        /// <returns><see cref="Calendar"/> or null if  calendar with <paramref name="id"/> was not found</returns>
        public Calendar GetCalendarWithDetailsAndAssignedComponents(int id)
        {
            var lockingplanId = userManager.GetCurrentLockingplanId();
            // Same plan restriction as above, loading assigned components instead of the locking
            // plan.
            return calendarRepository.GetAllForLockingPlanWithDetailsAndAssignedComponents(lockingplanId).FirstOrDefault(c => c.Id == id);
        }

        /// <summary>
        /// Creates new calendar.
        /// </summary>
        /// <returns>new instance of calendar without lockingplan</returns>
        public Calendar CreateNewCalendar()
        {
            // The new calendar is bound to the current locking plan and gets an empty details
            // collection so callers can add details without a null check.
            var newOne = calendarRepository.CreateNew();
            newOne.LockingplanId = userManager.GetCurrentLockingplanId();
            newOne.Details = new System.Collections.ObjectModel.Collection<CalendarDetail>();
            return newOne;
        }

        /// <summary>
        /// Creates new calendar holidays type
        /// </summary>
        /// <returns>new instance of holidays type</returns>
        public CalendarHolidayType CreateNewCalendarHolidayType()
        {
            // The new holiday type is bound to the current locking plan, the same plan the queries
            // in this class filter on.
            var newOne = calendarHolidayTypeRepository.CreateNew();
            newOne.LockingplanId = userManager.GetCurrentLockingplanId();
            return newOne;
        }

        /// <summary>
        /// Gets all Calendar Holiday Types for current LockingPlan
        /// </summary>
        /// <returns>Calendar Holiday Types</returns>
        public IEnumerable<CalendarHolidayType> GetAllCalendarHolidayTypes()
        {
            var currentLockingPlan = userManager.GetCurrentLockingplanId();

            return calendarHolidayTypeRepository.GetAllHolidayTypesForLockingPlanWithDetails(currentLockingPlan);
        }

        /// <summary>
        /// Gets specified calendar holiday type
        /// </summary>
        /// <param name="holidayTypeId">who</param>
        /// <returns>holiday type</returns>
        public CalendarHolidayType GetCalendarHolidayType(int holidayTypeId)
        {
            var lockingPlanId = userManager.GetCurrentLockingplanId();
            // Matches on HolidayTypeId, not on the entity's own id, and returns the first match or
            // null in the current plan.
            return
                calendarHolidayTypeRepository.GetAllHolidayTypesForLockingPlanWithDetails(lockingPlanId)
                    .FirstOrDefault(
                    ht => ht.HolidayTypeId == holidayTypeId);
        }

        /// <summary>
        /// Saves the calendar.
        /// </summary>
        /// <param name="calendar">The calendar.</param>
        public void InsertOrUpdateCalendar(Calendar calendar)
        {
            calendarRepository.InsertOrUpdate(calendar);
        }

        public void InsertOrUpdateCalendarHolidayType(CalendarHolidayType calendarHolidayType)
        {
            calendarHolidayTypeRepository.InsertOrUpdate(calendarHolidayType);
        }

        /// <summary>
        /// Validates the calendar.
        /// </summary>
        /// <param name="calendar">The calendar.</param>
        /// <returns>
        /// Validation result
        /// </returns>
        public ValidationResult<Calendar> ValidateCalendar(Calendar calendar)
        {
            return calendarRepository.Validate(calendar);
        }
        
        /// <summary>
        /// Validates the calendar holidays
        /// </summary>
        /// <param name="calendarHolidayType">entity which is going to validate</param>
        /// <returns>validation result</returns>
        public ValidationResult<CalendarHolidayType> ValidateCalendarHolidayType(CalendarHolidayType calendarHolidayType)
        {
            return calendarHolidayTypeRepository.Validate(calendarHolidayType);
        }

        /// <summary>
        /// Validates the calendar property.
        /// </summary>
        /// <param name="calendar">The calendar.</param>
        /// <param name="propertyDescriptor">The property descriptor.</param>
        /// <returns>
        /// Validation result
        /// </returns>
        public ValidationResult<Calendar> ValidateCalendarProperty(Calendar calendar, System.Linq.Expressions.Expression<System.Func<Calendar, object>> propertyDescriptor)
        {
            return calendarRepository.ValidateProperty(calendar, propertyDescriptor);
        }

        /// <summary>
        /// Validates the calendar holiday type property.
        /// </summary>
        /// <param name="calendarHolidayType">The calendar to validate.</param>
        /// <param name="propertyDescriptor">The property descriptor.</param>
        /// <returns>
        /// Validation result
        /// </returns>
        public ValidationResult<CalendarHolidayType> ValidateCalendarHolidayTypeProperty(CalendarHolidayType calendarHolidayType,
                                                                                         System.Linq.Expressions.Expression<System.Func<CalendarHolidayType, object>> propertyDescriptor)
        {
            return calendarHolidayTypeRepository.ValidateProperty(calendarHolidayType, propertyDescriptor);
        }

        /// <summary>
        /// Revert pending changes 
        /// </summary>
        public void RevertChanges(object entity)
        {
            // Reverting goes through the calendar repository for any entity type passed in.
            calendarRepository.RevertChanges(entity);
        }

        /// <summary>
        /// Create new calendar detail
        /// </summary>
        /// <returns>new calendar detail</returns>
        public CalendarDetail CreateNewCalendarDetail()
        {
            return calendarDetailRepository.CreateNew();
        }

        /// <summary>
        /// Inserts the or update calendar detail.
        /// </summary>
        /// <param name="calendarDetail">The calendar detail.</param>
        public void InsertOrUpdateCalendarDetail(CalendarDetail calendarDetail)
        {
            calendarDetailRepository.InsertOrUpdate(calendarDetail);
        }

        /// <summary>
        /// Checks whether the calendar detail can be deleted.
        /// </summary>
        /// <param name="calendarDetail">The calendar detail.</param>
        /// <returns>true if the calendar detail can be deleted</returns>
        public bool CanDeleteCalendarDetail(CalendarDetail calendarDetail)
        {
            return calendarDetailRepository.CanDelete(calendarDetail).IsValid;
        }

        /// <summary>
        /// Deletes the calendar detail.
        /// </summary>
        /// <param name="calendarDetail">The calendar detail.</param>
        public void DeleteCalendarDetail(CalendarDetail calendarDetail)
        {
            // Only the id is passed to the repository, so deletion uses the stored record rather
            // than the state of the passed instance.
            calendarDetailRepository.Delete(calendarDetail.Id);
            
        }

        /// <summary>
        /// Reverts pending changes of the calendar detail.
        /// </summary>
        /// <param name="calendarDetail">The calendar detail.</param>
        public void RevertCalendarDetailChanges(CalendarDetail calendarDetail)
        {
            calendarDetailRepository.RevertChanges(calendarDetail);
        }

        /// <summary>
        /// Validates the calendar detail.
        /// </summary>
        /// <param name="calendarDetail">The calendar detail.</param>
        /// <returns>Validation result</returns>
        public ValidationResult<CalendarDetail> ValidateCalendarDetail(CalendarDetail calendarDetail)
        {
            return calendarDetailRepository.Validate(calendarDetail);
        }

        /// <summary>
        /// Validates the calendar detail property.
        /// </summary>
        /// <param name="calendarDetail">The calendar detail.</param>
        /// <param name="propertyDescriptor">The property descriptor.</param>
        /// <returns>Validation result</returns>
        public ValidationResult<CalendarDetail> ValidateCalendarDetailProperty(CalendarDetail calendarDetail,
                                                                               System.Linq.Expressions.Expression<System.Func<CalendarDetail, object>> propertyDescriptor)
        {
            return calendarDetailRepository.ValidateProperty(calendarDetail, propertyDescriptor);
        }

        /// <summary>
        /// Get all electronic component that is assigned to specified calendar.
        /// </summary>
        /// <param name="calendarId">The calendar id.</param>
        /// <returns>List of electronic component</returns>
        public IEnumerable<ElectronicComponent> GetAllElectronicComponentForCalendar(int calendarId)
        {
            // Filtering by calendar happens after loading all components of the current plan, so
            // components assigned to the same calendar id in another plan are never returned.
            return componentRepository
                .AllElectronicComponentForLockingPlanIncluding(userManager.GetCurrentLockingplanId(), p => p.Calendar)
                .Where(p => p.CalendarId == calendarId)
                .ToList();
        }

        /// <summary>
        /// Gets all electronic component ids for specified calendar.
        /// </summary>
        /// <param name="calendarId">The calendar id.</param>
        /// <returns>List of ids</returns>
        public IEnumerable<int> GetAllElectronicComponentIdForCalendar(int calendarId)
        {
            return componentRepository
                .AllElectronicComponentForLockingPlanIncluding(userManager.GetCurrentLockingplanId())
                .Where(p => p.CalendarId == calendarId)
                .Select(ec => ec.Id)
                .ToList();
        }

        /// <summary>
        /// Get all electronic components which is not used in calendar and also supports calendar device type
        /// </summary>
        /// <returns>List of not used electronic components</returns>
        public IEnumerable<ElectronicComponent> GetAllUnAssignedElectronicComponentForCalendar()
        {
            // Only components whose type id is in the firmware's list of types allowing a calendar
            // are offered; an empty list yields no components.
            int[] allowedTypes = componentsFirmware.GetCylinderTypesAllowingCalendar();

            // A component counts as unassigned only when its CalendarId is null; components
            // already holding any calendar are excluded.
            return componentRepository.AllElectronicComponentForLockingPlanIncluding(userManager.GetCurrentLockingplanId(), p => p.Calendar)
                    .Where(p => p.CalendarId == null && allowedTypes.Any(at => at == p.TypeId))
                    .ToList();
        }

        /// <summary>
        /// Get all electronic component that is assigned to specified calendar
        /// in the current locking plan
        /// </summary>
        /// <param name="calendarId">The calendar id.</param>
        /// <returns>collection of components</returns>
        public IEnumerable<ElectronicComponent> GetAllElectronicComponentForCalendarFillAssignedComponents(int calendarId)
        {
            // Returns the calendar's AssignedComponents collection itself, so callers share it
            // with the loaded calendar; when the calendar is not in the current plan an empty list
            // is returned instead of null.
            var calendar = calendarRepository.AllForLockingplanIncluding(userManager.GetCurrentLockingplanId(),
                                                                         cal => cal.AssignedComponents)
                .FirstOrDefault(cal => cal.Id == calendarId);

            if (calendar != null)
                return calendar.AssignedComponents;

            return new List<ElectronicComponent>();
        }

        /// <summary>
        /// Checks if is possible to delete specivied entity from database..
        /// </summary>
        /// <param name="entity">The entity.</param>
        public ValidationResult<Calendar> CanDeleteCalendar(Calendar entity)
        {
            return calendarRepository.CanDelete(entity);
        }

        /// <summary>
        /// Deletes calendar from database.
        /// </summary>
        /// <param name="id">primary key</param>
        public void DeleteCalendar(int id)
        {
            calendarRepository.Delete(id);
        }

        /// <summary>
        /// Gets the holiday type ids and names.
        /// </summary>
        /// <returns>The dictionary id,name</returns>
        public IDictionary<int, string> GetHolidayTypeIdsAndNames(bool refresh = false)
        {
            // Refresh only drops the full holiday type map; the next lines reload it from the
            // repository.
            if (refresh)
            {
                preloadedHolidayTypes = null;
            }

            if (preloadedHolidayTypes == null)
            {
                preloadedHolidayTypes = holidayTypeRepository.GetIdsAndNamesDictionary();
            }

            // The filtered map is built once from whatever the full map holds then and is not
            // cleared by refresh, so after a refresh it can still hold an older name for key 1; it
            // keeps only key 1 and stays empty when the full map has no such key.
            if (preloadedStandardAndFocusHolidayTypes == null)
            {
                preloadedStandardAndFocusHolidayTypes =
                    preloadedHolidayTypes.Where(ht => ht.Key == 1)
                                         .ToDictionary(ht => ht.Key, ht => ht.Value);
            }

            var lockingPlanPhilosophy = userManager.GetCurrentLockingPlanPhilosophy();

            
            // Focus and Standard plans see only the single key-1 entry; every other philosophy
            // gets the full map, so both cached dictionaries are shared with callers and must not
            // be modified by them.
            if (lockingPlanPhilosophy == Philosophy.Focus || lockingPlanPhilosophy == Philosophy.Standard)
            {
                return preloadedStandardAndFocusHolidayTypes;
            }
            
            return preloadedHolidayTypes;
        }

        /// <summary>
        /// Reloads the specyfied calendar from database.
        /// </summary>
        /// <param name="entity">The entity.</param>
        public void ReloadCalendar(Calendar entity)
        {
            calendarRepository.Reload(entity);
        }

        /// <summary>
        /// Returns all electronic components that are affected by calendar edit
        /// </summary>
        /// <param name="calendarId">id of calendar</param>
        /// <returns>collection of electronic component ids</returns>
        public IEnumerable<int> GetAffectedElectronicComponentIdForCalendar(int calendarId)
        {
            var lockingPlanId = userManager.GetCurrentLockingplanId();

            // The ids of components currently assigned to the calendar in this plan; empty when
            // the calendar is not found.
            int[] ids = calendarRepository
                .AllForLockingplan(lockingPlanId)
                .Where(cal => cal.Id == calendarId)
                .SelectMany(c => c.AssignedComponents)
                .Select(c => c.Id)
                .ToArray();

            // Invariant culture keeps the id text free of culture-specific formatting so it can be
            // compared with the stored original value, which is trimmed before comparison; for
            // example id 12 only matches an original value of "12" with optional surrounding
            // spaces.
            string calendarIdStr = calendarId.ToString(CultureInfo.InvariantCulture);
            // Besides components assigned now, this collects components with an unfinished change
            // of type 214 whose original value is this calendar id, so components that are still
            // being moved away from the calendar count as affected too.
            int[] assigned = entityChanges.AllUnfinishedForLockingPlan(lockingPlanId, 2)
                .Where(c => c.ChangeTypeId == 214 && c.OriginalValue.Trim() == calendarIdStr && c.ElectronicComponentId != null)
                .Select(c => (int)c.ElectronicComponentId)
                .ToArray();
            // Union removes duplicates, so a component that is both assigned and pending appears
            // once; the result is evaluated lazily over the two arrays already built.
            return ids.Union(assigned);
        }

        /// <summary>
        /// Returns all calendar ids and names
        /// </summary>
        /// <param name="refresh">forces a refresh of internal cache</param>
        /// <returns></returns>
        public IDictionary<int, string> GetCalendarIdsAndNames(bool refresh = false)
        {
            // Clearing the cache here makes the next line query the repository again for the
            // current locking plan.
            if(refresh)
            {
                preloadedCalendarNames = null;
            }
            var lockingPlanId = userManager.GetCurrentLockingplanId();
            // The calendar name cache is filled once and is not keyed by locking plan, so after
            // switching plans it keeps the earlier plan's names until it is called with refresh
            // set to true; ToDictionary throws on a duplicate id.
            return preloadedCalendarNames ?? (preloadedCalendarNames = calendarRepository.AllForLockingplan(lockingPlanId).Select(ctp => new { ctp.Id, ctp.Name }).ToDictionary(x => x.Id, x => x.Name));
        }

        public IEnumerable<HolidayType> GetAllHolidayTypesDetails()
        {
            return holidayTypeRepository.All;
        }
    }
}
