using System.Data.Entity.ModelConfiguration;

using ObroRio.EasyAccess.Data.DataLayer.Contexts.Mappings.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Import;

namespace ObroRio.EasyAccess.Data.DataLayer.Contexts.Configurations.AccessProfiles
{
    /// <summary>
    /// Defines the configuration of the <see cref="AccessProfileDeniedComponent"/> class's mapping to the database.
    /// </summary>
    internal class AccessProfileDeniedComponentConfiguration : EntityTypeConfiguration<AccessProfileDeniedComponent>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AccessProfileDeniedComponentConfiguration"/> class.
        /// </summary>
        public AccessProfileDeniedComponentConfiguration()
        {
            // This is the same table that the DeniedComponents many-to-many relation on
            // AccessProfile uses as its join table. Mapping it as an entity as well lets rows be
            // read or written directly without loading the profile's collection.
            ToTable(AccessProfileMapping.DeniedComponentsTable, AccessProfileCommon.Schema);

            // The composite key mirrors the join table's key pair, so one profile can deny a given
            // component only once.
            HasKey(a => new { a.AccessProfileId, a.ElectronicComponentId });

            // These column names must match MapLeftKey and MapRightKey of the DeniedComponents
            // relation in AccessProfileConfiguration.
            Property(a => a.AccessProfileId)
                .HasColumnName(AccessProfileMapping.DeniedComponentsAccessProfileId);

            Property(a => a.ElectronicComponentId)
                .HasColumnName(AccessProfileMapping.DeniedComponentsComponentId);
        }
    }
}
