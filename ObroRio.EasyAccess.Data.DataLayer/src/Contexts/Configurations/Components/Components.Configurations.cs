/*
 * Maps component entities and their link tables onto the component schema with Entity Framework 6
 * fluent configuration. The link classes set composite keys and column names. Component and
 * EntryPoint set required and optional relationships with cascade delete switched off, except the
 * entry point's photo. ElectronicComponent names most of its columns through two PropertyColumn
 * helpers that work out each name from the property expression.
 */
using System;
using System.Data.Entity.ModelConfiguration;
using ObroRio.EasyAccess.Data.DataLayer.Contexts.Mappings.Components;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Import;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Data.DataLayer.Contexts.Configurations.Components
{
    internal class DoorGroupElectronicComponentConfiguration : EntityTypeConfiguration<DoorGroupElectronicComponent>
    {
        public DoorGroupElectronicComponentConfiguration()
        {
            ToTable(DoorGroupDbMapping.ElectronicComponentsTable, ComponentCommon.Schema);
            // One row per door group and component pair. The composite key stops the same pair
            // from being stored twice.
            HasKey(d => new {d.DoorGroupId, d.ElectronicComponentId});

            /* ************************************ */

            Property(d => d.DoorGroupId).HasColumnName(DoorGroupDbMapping.ElectronicComponentsDoorGroupId);
            Property(d => d.ElectronicComponentId).HasColumnName(DoorGroupDbMapping.ElectronicComponentsComponentId);
        }

    }

   /// <summary>
   /// Uses the same table and column constants as the DeniedMedia many-to-many mapping in
   /// ElectronicComponentConfiguration, so a change to those constants affects both.
   /// </summary>
   internal class ElectronicComponentDeniedMediumConfiguration : EntityTypeConfiguration<ElectronicComponentDeniedMedium>
   {
       public ElectronicComponentDeniedMediumConfiguration()
       {
           ToTable(ElectronicComponentDbMapping.DeniedMediaTable, ComponentCommon.Schema);
           HasKey(e => new { e.ElectronicComponentId, e.MediumId });
 
           /* ************************************ */

           Property(e => e.ElectronicComponentId).HasColumnName(ElectronicComponentDbMapping.DeniedMediaComponentId);
           Property(e => e.MediumId).HasColumnName(ElectronicComponentDbMapping.DeniedMediaMediumId);
       }
   }

    internal class MechanicalComponentConfiguration : EntityTypeConfiguration<MechanicalComponent>
    {
        public MechanicalComponentConfiguration()
        {
            // Only the table is set here, so every column keeps its default name.
            ToTable(MechanicalComponentDbMapping.MechanicalComponentTable, ComponentCommon.Schema);
        }
    }

    internal class ComponentConfiguration : EntityTypeConfiguration<Component>
    {
        public ComponentConfiguration()
        {
            ToTable(ComponentDbMapping.ComponentTable, ComponentCommon.Schema);

            /* ************************************ */

            Property(c => c.Id).HasColumnName(ComponentDbMapping.Id);
            // WithMany() with no argument gives no collection back on the locking plan. With
            // cascade off, deleting a locking plan does not delete its components through this
            // relationship.
            HasRequired(c => c.Lockingplan).WithMany().WillCascadeOnDelete(false);
            // Status may be null. Its inverse collection is ComponentsWithStatus, and deleting a
            // status does not cascade to components.
            HasOptional(p => p.Status).WithMany(p => p.ComponentsWithStatus).WillCascadeOnDelete(false);
        }
    }

    internal class ElectronicComponentConfiguration : EntityTypeConfiguration<ElectronicComponent>
    {
        public ElectronicComponentConfiguration()
        {
            ToTable(ElectronicComponentDbMapping.ElectronicComponentTable, ComponentCommon.Schema);

            /* ************************************ */

            Property(c => c.Id).HasColumnName(Mappings.CommonDbMapping.Id);

            // These paths reach into StartDate and EndDate, so each part of a date gets its own
            // column named by DbColumnName.
            PropertyColumn(c => c.StartDate.Date);
            PropertyColumn(c => c.StartDate.IsActive);
            PropertyColumn(c => c.EndDate.Date);
            PropertyColumn(c => c.EndDate.IsActive);

            PropertyColumn(c => c.FreepassModeId);
            PropertyColumn(c => c.ComponentTimeProfileId);
            PropertyColumn(c => c.CalendarId);
            PropertyColumn(c => c.TransactionLimit);
            PropertyColumn(c => c.BatteryStatusId);
            PropertyColumn(c => c.BatteryStatusDate);
            PropertyColumn(c => c.OperationModeLed);
            PropertyColumn(c => c.LogBatteryStatus);
            PropertyColumn(c => c.LogBatteryStatusCount);
            PropertyColumn(c => c.LogTransactions);
            PropertyColumn(c => c.LogTransactionsCount);
            PropertyColumn(c => c.AllowAccessOnError);

            PropertyColumn(c => c.WriteTransactionOnMedium);
            PropertyColumn(c => c.VisualSignaling);
            PropertyColumn(c => c.SoundSignaling);

            PropertyColumn(c => c.BatteryOffStatusId);
            PropertyColumn(c => c.ValidationModeId);

            /* ************************************ */
            Property(c => c.OldBatchNumbersAsString).HasColumnName(ElectronicComponentDbMapping.OldBatchNumbers);


            /* ************************************ */

            HasMany(ec => ec.DeniedMedia)
                .WithMany(m => m.ElectronicComponentsWhichMediumIsDenied)
                .Map(m =>
                {
                    // The left key holds the component's id and the right key the medium's id,
                    // because DeniedMedia is declared from the component side.
                    m.ToTable(ElectronicComponentDbMapping.DeniedMediaTable, ComponentCommon.Schema);
                    m.MapLeftKey(ElectronicComponentDbMapping.DeniedMediaComponentId);
                    m.MapRightKey(ElectronicComponentDbMapping.DeniedMediaMediumId);
                });
        }

        /// <summary>
        /// There are two overloads because EF's Property takes plain value types and nullable value
        /// types through separate overloads. Reference-type properties fit neither, so
        /// OldBatchNumbersAsString is mapped directly.
        /// </summary>
        private void PropertyColumn<TProperty>(System.Linq.Expressions.Expression<Func<ElectronicComponent, TProperty>> expression) where TProperty : struct
        {
            // DbColumnName works out the column name from the same expression, which keeps the
            // property and its column in step.
            Property(expression).HasColumnName(ElectronicComponentDbMapping.DbColumnName(expression));
        }

        private void PropertyColumn<TProperty>(System.Linq.Expressions.Expression<Func<ElectronicComponent, TProperty?>> expression) where TProperty : struct
        {
            Property(expression).HasColumnName(ElectronicComponentDbMapping.DbColumnName(expression));
        }
    }

    internal class EntryPointConfiguration : EntityBaseConfiguration<EntryPoint>
    {
        public EntryPointConfiguration()
        {
            ToTable(EntryPointMapping.EntryPointTable, ComponentCommon.Schema);

            /* ************************************ */

            HasRequired(ec => ec.Lockingplan)
                .WithMany()
                .HasForeignKey(k => k.LockingplanId)
                .WillCascadeOnDelete(false);

            // The foreign key ElectronicComponentId is exposed on the entity. Cascade off means
            // deleting a component does not remove the entry points that use it.
            HasOptional(ep => ep.ElectronicComponent)
                .WithMany()
                .HasForeignKey(f => f.ElectronicComponentId)
                .WillCascadeOnDelete(false);

            HasOptional(ep => ep.MechanicalComponent)
                .WithMany()
                .HasForeignKey(f => f.MechanicalComponentId)
                .WillCascadeOnDelete(false);

            // One-to-one: a photo cannot exist without its entry point. This is the only
            // relationship here with cascade on, so deleting an entry point also deletes its
            // photo.
            HasOptional(p => p.Photo).WithRequired(ph => ph.PhotoOf).WillCascadeOnDelete(true);
        }
    }
}
