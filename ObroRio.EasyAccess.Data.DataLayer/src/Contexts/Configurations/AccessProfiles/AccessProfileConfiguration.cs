/*
 * Maps the access profile entity onto its table with Entity Framework Code First. It sets the
 * table and schema, column names for three scalar properties, and a required lock plan link whose
 * deletion does not cascade. It also sets up four many-to-many relations, each stored in its own
 * link table in the same schema. All names come from mapping constants, so they must match the
 * database.
 */
using System.Data.Entity.ModelConfiguration;

using ObroRio.EasyAccess.Data.DataLayer.Contexts.Mappings.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Data.DataLayer.Contexts.Configurations.AccessProfiles
{
    /// <summary>
    /// Defines the configuration of the <see cref="AccessProfile"/> class's mapping to the database.
    /// </summary>
    internal class AccessProfileConfiguration : EntityTypeConfiguration<AccessProfile>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AccessProfileConfiguration"/> class.
        /// </summary>
        public AccessProfileConfiguration()
        {
            // The link tables below reuse the same schema constant, which keeps the profile and
            // its join tables together.
            ToTable(AccessProfileMapping.AccessProfileTable, AccessProfileCommon.Schema);

            //Properties
            Property(ap => ap.Id)
                .HasColumnName(AccessProfileMapping.Id);

            // Only the column name is overridden here; type and nullability follow the property's
            // declared type.
            Property(ap => ap.OwnerTypeId)
                .HasColumnName(AccessProfileMapping.OwnerTypeId);

            Property(ap => ap.MediumTimeProfileId)
                .HasColumnName(AccessProfileMapping.MediumTimeProfileId);

            //Navigations
            HasRequired(ap => ap.Lockingplan)
                .WithMany()
                .WillCascadeOnDelete(false);


            //M:N Relations
            HasMany(ap => ap.AssignedMedia)
                .WithMany(m => m.AccessProfiles)
                .Map(m =>
                {
                    // The left key holds the access profile id and the right key the medium id, so
                    // a profile with three media gives three rows here.
                    m.ToTable(AccessProfileMapping.AssignedMediaTable, AccessProfileCommon.Schema);
                    m.MapLeftKey(AccessProfileMapping.AssignedMediaAccessProfileId);
                    m.MapRightKey(AccessProfileMapping.AssignedMediaMediumId);
                });

            // Pairing with DoorGroup.AccessProfiles makes both navigations one relation instead of
            // two.
            HasMany(ap => ap.AllowedDoorGroups)
                .WithMany(dg => dg.AccessProfiles)
                .Map(m =>
                {
                    m.ToTable(AccessProfileMapping.DoorGroupsTable, AccessProfileCommon.Schema);
                    m.MapLeftKey(AccessProfileMapping.DoorGroupsAccessProfileId);
                    m.MapRightKey(AccessProfileMapping.DoorGroupsDoorGroupId);
                });
            
            // Allowed and denied components link the same two types, so each uses its own inverse
            // navigation and link table to stay apart.
            HasMany(ap => ap.AllowedComponents)
                .WithMany(ac => ac.AllowedAccessProfiles)
                .Map(m =>
                {
                    m.ToTable(AccessProfileMapping.AllowedComponentsTable, AccessProfileCommon.Schema);
                    m.MapLeftKey(AccessProfileMapping.AllowedComponentsAccessProfileId);
                    m.MapRightKey(AccessProfileMapping.AllowedComponentsComponentId);
                });

            HasMany(ap => ap.DeniedComponents)
                .WithMany(ac => ac.DeniedAccessProfiles)
                .Map(m =>
                {
                    // AccessProfileDeniedComponentConfiguration also maps this table and these two
                    // columns as an entity, so the names must stay in step.
                    m.ToTable(AccessProfileMapping.DeniedComponentsTable, AccessProfileCommon.Schema);
                    m.MapLeftKey(AccessProfileMapping.DeniedComponentsAccessProfileId);
                    m.MapRightKey(AccessProfileMapping.DeniedComponentsComponentId);
                });
        }
    }
}
