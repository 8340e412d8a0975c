/*
 * Maps Calendar entities to the Calendar table in the Calendars schema.
 */
using System.Data.Entity.ModelConfiguration;
using ObroRio.EasyAccess.Data.Model.Calendars;

namespace ObroRio.EasyAccess.Data.DataLayer.Contexts.Configurations
{
    class CalendarConfiguration : EntityTypeConfiguration<Calendar>
    {
        public CalendarConfiguration()
        {
            ToTable("Calendar", "Calendars");
            // Every calendar must have a locking plan, and deleting a locking plan does not
            // cascade to its calendars.
            HasRequired(m => m.Lockingplan).WithMany().WillCascadeOnDelete(false);
        }
    }
}
