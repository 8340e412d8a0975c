/*
 * Configures how Entity Framework stores DoorGroup: its own table in the component schema, a
 * many-to-many link to electronic components through a separate join table, and a required locking
 * plan; all table and column names come from DoorGroupDbMapping and ComponentCommon.
 */
using System.Data.Entity.ModelConfiguration;
using ObroRio.EasyAccess.Data.DataLayer.Contexts.Mappings.Components;
using ObroRio.EasyAccess.Data.Model.Components;

namespace ObroRio.EasyAccess.Data.DataLayer.Contexts.Configurations.Components
{
    /// <summary>
    ///     Defines the <see cref="EntityTypeConfiguration{TEntityType}" /> for the <see cref="DoorGroup" />.
    /// </summary>
    internal class DoorGroupConfiguration : EntityTypeConfiguration<DoorGroup>
    {
        public DoorGroupConfiguration()
        {
            ToTable(DoorGroupDbMapping.DoorGroupTable, ComponentCommon.Schema);
            HasMany(dg => dg.ElectronicComponents)
                .WithMany(ec => ec.DoorGroups)
                .Map(
                    m =>
                    {
                        m.ToTable(DoorGroupDbMapping.ElectronicComponentsTable, ComponentCommon.Schema);
                        // The left key is the door group side (the HasMany entity) and the right
                        // key the electronic component side, so each join row pairs one group id
                        // with one component id.
                        m.MapLeftKey(DoorGroupDbMapping.ElectronicComponentsDoorGroupId);
                        m.MapRightKey(DoorGroupDbMapping.ElectronicComponentsComponentId);
                    });

            // Cascade is off, so deleting a locking plan does not remove its door groups, and the
            // plan has no navigation back to them.
            HasRequired(ec => ec.Lockingplan)
                .WithMany()
                .WillCascadeOnDelete(false);
        }
    }
}
