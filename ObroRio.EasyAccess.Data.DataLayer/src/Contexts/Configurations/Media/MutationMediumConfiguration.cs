/*
 * Maps MutationMedium into the shared Media.Medium table, where rows whose MediaKind is Mutation
 * load as this type.
 */
using System.Data.Entity.ModelConfiguration;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Data.DataLayer.Contexts.Configurations.Media
{
    internal class MutationMediumConfiguration : EntityTypeConfiguration<MutationMedium>
    {
        public MutationMediumConfiguration()
        {
            Map(m =>
            {
                m.ToTable("Medium",
                    "Media");
                m.Requires("MediaKind").HasValue("Mutation");
            });
        }
    }
}
