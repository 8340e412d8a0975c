/*
 * Maps three access-profile link entities onto tables in the access-profile schema, using Entity
 * Framework 6 fluent configuration. Each class works the same way: its constructor names the
 * table, sets a two-column key and renames both id columns from constants in AccessProfileMapping.
 * The settings take effect when the model is built from these configurations.
 */
using System.Data.Entity.ModelConfiguration;
using ObroRio.EasyAccess.Data.DataLayer.Contexts.Mappings.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Import;

namespace ObroRio.EasyAccess.Data.DataLayer.Contexts.Configurations.AccessProfiles
{
    internal class AccessProfileAllowedComponentConfiguration : EntityTypeConfiguration<AccessProfileAllowedComponent>
    {
        public AccessProfileAllowedComponentConfiguration()
        {
            ToTable(AccessProfileMapping.AllowedComponentsTable, AccessProfileCommon.Schema);
            // The key is the pair of ids, so a row stands for one profile/component link and the
            // same pair cannot be stored twice.
            HasKey(e => new { e.AccessProfileId, e.ElectronicComponentId });

            /* ************************************ */

            Property(a => a.AccessProfileId).HasColumnName(AccessProfileMapping.AllowedComponentsAccessProfileId);
            Property(a => a.ElectronicComponentId).HasColumnName(AccessProfileMapping.AllowedComponentsComponentId);

        }
    }

    internal class AccessProfileAllowedDoorGroupConfiguration : EntityTypeConfiguration<AccessProfileAllowedDoorGroup>
    {
        public AccessProfileAllowedDoorGroupConfiguration()
        {
            // Profile-to-door-group links go in their own table, keyed by the pair of ids like the
            // component links above.
            ToTable(AccessProfileMapping.DoorGroupsTable, AccessProfileCommon.Schema);
            HasKey(e => new { e.AccessProfileId, e.DoorGroupId });

            /* ************************************ */

            Property(a => a.AccessProfileId).HasColumnName(AccessProfileMapping.DoorGroupsAccessProfileId);
            Property(a => a.DoorGroupId).HasColumnName(AccessProfileMapping.DoorGroupsDoorGroupId);

        }
    }

    internal class AccessProfileAssignedMediumConfiguration : EntityTypeConfiguration<AccessProfileAssignedMedium>
    {
        public AccessProfileAssignedMediumConfiguration()
        {
            ToTable(AccessProfileMapping.AssignedMediaTable, AccessProfileCommon.Schema);
            // Pairs a profile with a medium. Both columns form the key, so a medium is assigned to
            // a given profile at most once.
            HasKey(e => new { e.AccessProfileId, e.MediumId });

            /* ************************************ */

            Property(a => a.AccessProfileId).HasColumnName(AccessProfileMapping.AssignedMediaAccessProfileId);
            Property(a => a.MediumId).HasColumnName(AccessProfileMapping.AssignedMediaMediumId);

        }
    }
}
