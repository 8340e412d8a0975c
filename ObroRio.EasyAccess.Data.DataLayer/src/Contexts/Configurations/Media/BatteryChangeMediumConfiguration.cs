/*
 * Maps BatteryChangeMedium into the shared Media.Medium table, where rows with MediaKind set to
 * BatteryChange are read back as this type.
 */
using System.Data.Entity.ModelConfiguration;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Data.DataLayer.Contexts.Configurations.Media
{
    internal class BatteryChangeMediumConfiguration : EntityTypeConfiguration<BatteryChangeMedium>
    {
        public BatteryChangeMediumConfiguration()
        {
            Map(m =>
            {
                m.ToTable("Medium",
                    "Media");
                m.Requires("MediaKind").HasValue("BatteryChange");
            });
        }
    }
}
