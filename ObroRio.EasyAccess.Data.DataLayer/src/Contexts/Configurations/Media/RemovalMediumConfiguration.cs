/*
 * Stores RemovalMedium in Media.Medium and selects its rows by the MediaKind value Removal.
 */
using System.Data.Entity.ModelConfiguration;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Data.DataLayer.Contexts.Configurations.Media
{
    internal class RemovalMediumConfiguration : EntityTypeConfiguration<RemovalMedium>
    {
        public RemovalMediumConfiguration()
        {
            Map(m =>
            {
                m.ToTable("Medium", "Media");
                m.Requires("MediaKind").HasValue("Removal");
            });
        }
    }
}
