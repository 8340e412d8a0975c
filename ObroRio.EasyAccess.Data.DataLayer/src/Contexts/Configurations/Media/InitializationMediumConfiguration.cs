/*
 * Maps InitializationMedium into Media.Medium, the table shared by all media kinds, selecting its
 * rows by the MediaKind value Initialization.
 */
using System.Data.Entity.ModelConfiguration;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Data.DataLayer.Contexts.Configurations.Media
{
    internal class InitializationMediumConfiguration : EntityTypeConfiguration<InitializationMedium>
    {
        public InitializationMediumConfiguration()
        {
            Map(m =>
            {
                m.ToTable("Medium",
                    "Media");
                m.Requires("MediaKind")
                    .HasValue("Initialization");
            });
        }
    }
}
