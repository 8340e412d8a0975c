/*
 * Stores MechanicalMedium in the shared Media.Medium table and marks its rows with the MediaKind
 * value Mechanical.
 */
using System.Data.Entity.ModelConfiguration;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Data.DataLayer.Contexts.Configurations.Media
{
    internal class MechanicalMediumConfiguration : EntityTypeConfiguration<MechanicalMedium>
    {
        public MechanicalMediumConfiguration()
        {
            Map(m =>
            {
                m.ToTable("Medium", "Media");
                m.Requires("MediaKind")
                    .HasValue("Mechanical");
            });
        }
    }
}
