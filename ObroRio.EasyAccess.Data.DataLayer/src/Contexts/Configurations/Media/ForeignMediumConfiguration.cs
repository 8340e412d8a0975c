/*
 * Stores ForeignMedium in the shared Media.Medium table and tells its rows apart by the MediaKind
 * value Foreign.
 */
using System.Data.Entity.ModelConfiguration;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Data.DataLayer.Contexts.Configurations.Media
{
    internal class ForeignMediumConfiguration : EntityTypeConfiguration<ForeignMedium>
    {
        public ForeignMediumConfiguration()
        {
            Map(m =>
            {
                m.ToTable("Medium", "Media");
                m.Requires("MediaKind").HasValue("Foreign");
            });
        }
    }
}
