/*
 * Builds the FocusPro routing tables from modification type to applier. Per-medium appliers handle
 * denied components and access profiles, and a group table sends every listed scalar property,
 * AutoUpdateDistance included, to the bulk property-path applier. Allowed components and the time
 * profile have no entry, so those types find no applier here.
 */
using System.Collections.Generic;
using ObroRio.EasyAccess.Data.WriteStore.Media.Appliers;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Media;

namespace ObroRio.EasyAccess.Data.WriteStore.Media.MassEdit.FocusPro
{
    public class FocusProMediumAppliersFactory : IFocusProMediumAppliersFactory
    {
        /// <summary>
        /// Each applier handles both directions of its list by switching on the type, so one
        /// instance per list serves both the Add key and the Remove key.
        /// </summary>
        public IDictionary<MediumModificationType, IMediumModificationApplier> CreateApplier()
        {
            var applier = new MediumDeniedComponentsMediaModificationApplier();
            var accessProfilesApplier = new FocusProAccessProfilesModificationApplier();

            return new Dictionary<MediumModificationType, IMediumModificationApplier>
            {
                { MediumModificationType.AddDeniedComponents, applier },
                { MediumModificationType.RemoveDeniedComponents, applier },
                { MediumModificationType.AddAccessProfiles, accessProfilesApplier },
                { MediumModificationType.RemoveAccessProfiles, accessProfilesApplier }
            };
        }

        /// <summary>
        /// All fifteen entries share one ElectronicMediumGroupModificationApplier, which resolves
        /// the property path from the type. Adding a scalar type means adding a key here, and the
        /// mapper must also resolve a path for it.
        /// </summary>
        public IDictionary<MediumModificationType, IMediumGroupModificationApplier> CreateGroupApplier()
        {
            var standardApplier = new ElectronicMediumGroupModificationApplier();
            return new Dictionary<MediumModificationType, IMediumGroupModificationApplier>
            {
                { MediumModificationType.StartDate, standardApplier },
                { MediumModificationType.StartDateActive, standardApplier },
                { MediumModificationType.EndDate, standardApplier },
                { MediumModificationType.EndDateActive, standardApplier },
                { MediumModificationType.AutoUpdateDistance, standardApplier },
                { MediumModificationType.AutoUpdateDateActive, standardApplier },
                { MediumModificationType.CollectEvents, standardApplier },
                { MediumModificationType.CollectBatteryStatus, standardApplier },
                { MediumModificationType.CurrentDepot, standardApplier },
                { MediumModificationType.OldDepot, standardApplier },
                { MediumModificationType.DepotPlace, standardApplier },
                { MediumModificationType.OldDepotPlace, standardApplier },
                { MediumModificationType.CurrentPerson, standardApplier },
                { MediumModificationType.OldPerson, standardApplier },
                { MediumModificationType.ManagementStatus, standardApplier }
            };
        }
    }
}
