/*
 * Entity that links a holiday type to a locking plan through foreign-key ids and navigation
 * properties, and carries a description of the holiday.
 */
namespace ObroRio.EasyAccess.Data.Model.Calendars
{
    using ObroRio.EasyAccess.Data.Model.LockingPlans;
    using System.ComponentModel.DataAnnotations.Schema;

    public class CalendarHolidayType : EntityBase, IEntityWithLockingPlan<int>
    {
        public string HolidayDescription { get; set; }
        
        [ForeignKey("LockingplanId")]
        public Lockingplan Lockingplan { get; set; }
        
        public int LockingplanId { get; set; }

        [ForeignKey("HolidayTypeId")]
        public HolidayType HolidayType { get; set; }

        public int HolidayTypeId { get; set; }
    }
}
