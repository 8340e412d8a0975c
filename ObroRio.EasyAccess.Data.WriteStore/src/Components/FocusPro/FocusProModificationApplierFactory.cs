/*
 * Builds the per-component and group applier tables for this component family. Each call creates
 * new dictionaries and new applier instances, so tables from separate calls share no applier.
 * Within one table a single instance serves several keys. Types with no key here, such as allowed
 * media, have no applier in these tables.
 */
using ObroRio.EasyAccess.Data.WriteStore.Appliers.Components;
using ObroRio.EasyAccess.Data.WriteStore.Components.Common;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Components;
using System.Collections.Generic;
namespace ObroRio.EasyAccess.Data.WriteStore.Components.FocusPro
{
    public class FocusProModificationApplierFactory : IFocusProModificationApplierFactory
    {
        /// <summary>
        /// Per-entity appliers get a tracked component entry and change it, or its door group and
        /// media links, through the mass-edit unit of work.
        /// </summary>
        public IDictionary<ElectronicComponentModificationType, IElectronicComponentModificationApplier>
            CreateApplier()
        {
            // The variable holds the door-group applier. That applier checks the type itself, so
            // it serves both AddDoorGroup and RemoveDoorGroup, and the denied-media applier
            // likewise serves both add and remove.
            var componentPropertyModificationApplier = new AssignedDoorGroupModificationApplier();
            var deniedMediaModificationApplier = new DeniedMediaModificationApplier();

            return new Dictionary
                <ElectronicComponentModificationType, IElectronicComponentModificationApplier>
            {
                {ElectronicComponentModificationType.AddDoorGroup, componentPropertyModificationApplier},
                {ElectronicComponentModificationType.RemoveDoorGroup, componentPropertyModificationApplier},

                // Denied media
                {ElectronicComponentModificationType.AddDeniedMedia, deniedMediaModificationApplier},
                {ElectronicComponentModificationType.RemoveDeniedMedia, deniedMediaModificationApplier},
            };
        }

        /// <summary>
        /// Group appliers apply one modification to many component ids in a single call.
        /// </summary>
        public IDictionary<ElectronicComponentModificationType, IElectronicComponentGroupModificationApplier>
            CreateGroupApplier()
        {
            // All twelve property types share one group applier. It turns each type into a
            // property path and bulk-updates the given ids with the new value instead of setting
            // the value on each tracked entry.
            var propertyModificationApplier = new ElectronicComponentGroupModificationApplier();
            return new Dictionary
                <ElectronicComponentModificationType, IElectronicComponentGroupModificationApplier>
            {
                // Properties
                {ElectronicComponentModificationType.StartDate, propertyModificationApplier},
                {ElectronicComponentModificationType.StartDateActive, propertyModificationApplier},
                {ElectronicComponentModificationType.EndDate, propertyModificationApplier},
                {ElectronicComponentModificationType.EndDateActive, propertyModificationApplier},
                {ElectronicComponentModificationType.SoundSignaling, propertyModificationApplier},
                {ElectronicComponentModificationType.VisualSignaling, propertyModificationApplier},
                {ElectronicComponentModificationType.BatteryOffStatus, propertyModificationApplier},
                {ElectronicComponentModificationType.ValidationMode, propertyModificationApplier},
                {ElectronicComponentModificationType.TransactionLimit, propertyModificationApplier},
                {ElectronicComponentModificationType.Calendar, propertyModificationApplier},
                {ElectronicComponentModificationType.FreepassMode, propertyModificationApplier},
                {ElectronicComponentModificationType.TimeProfile, propertyModificationApplier},
            };
        }
    }
}
