/*
 * Places FreePassOffMedium in the shared Media.Medium table, with MediaKind set to FreePassOff
 * marking which rows belong to it.
 */
using System.Data.Entity.ModelConfiguration;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Data.DataLayer.Contexts.Configurations.Media
{
    internal class FreePassOffMediumConfiguration : EntityTypeConfiguration<FreePassOffMedium>
    {
        public FreePassOffMediumConfiguration()
        {
            Map(m =>
            {
                m.ToTable("Medium", "Media");
                m.Requires("MediaKind").HasValue("FreePassOff");
            });
        }
    }
}
