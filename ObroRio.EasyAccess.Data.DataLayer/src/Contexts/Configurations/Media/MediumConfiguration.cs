/*
 * Sets up the base Medium entity in the shared Media.Medium table, where the MediaKind column
 * decides which media type a row becomes, and maps its id columns and its links to a locking plan
 * and a depot.
 */
using System.Data.Entity.ModelConfiguration;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Data.DataLayer.Contexts.Configurations.Media
{
    internal class MediumConfiguration : EntityTypeConfiguration<Medium>
    {
        public MediumConfiguration()
        {
            Map(m =>
            {
                m.ToTable("Medium", "Media");
                m.Requires("MediaKind").HasValue("Abstract");
            });

            Property(m => m.Id).HasColumnName("Id");
            Property(m => m.OldDepotId).HasColumnName("OldDepotId");

            // Every medium needs a locking plan; cascade is off, so deleting a plan leaves its
            // media in place.
            HasRequired(m => m.Lockingplan)
                .WithMany()
                .WillCascadeOnDelete(false);

            // The depot is optional, and the depot side lists its media through MediaWithDepot.
            HasOptional(p => p.Depot)
                .WithMany(p => p.MediaWithDepot)
                .WillCascadeOnDelete(false);

            HasOptional(p => p.Depot)
                .WithMany(p => p.MediaWithDepot)
                .WillCascadeOnDelete(false);
        }
    }
}
