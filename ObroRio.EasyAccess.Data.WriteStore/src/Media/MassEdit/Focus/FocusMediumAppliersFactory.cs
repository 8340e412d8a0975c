/*
 * Builds the lookup tables that route each Focus medium modification type to the applier that
 * carries it out. One table holds per-medium appliers that edit component lists, the other holds
 * group appliers that update many media at once. Each call creates fresh applier instances, and
 * types absent from a table have no applier here.
 */
using System.Collections.Generic;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.WriteStore.Media.Appliers;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Media;

namespace ObroRio.EasyAccess.Data.WriteStore.Media.MassEdit.Focus
{
    public class FocusMediumAppliersFactory : IFocusMediumAppliersFactory
    {
        /// <summary>
        /// Add and Remove of one list share a single applier instance because each applier switches
        /// on the type itself; for example, RemoveDeniedComponents goes to the denied-components
        /// applier, which calls RemoveFromDeniedComponents.
        /// </summary>
        public IDictionary<MediumModificationType, IMediumModificationApplier> CreateApplier()
        {
            var applier = new FocusMediumAllowedComponentsMediaModificationApplier();
            var deniedComponentsApplier = new MediumDeniedComponentsMediaModificationApplier();

            return new Dictionary<MediumModificationType, IMediumModificationApplier>
            {
                { MediumModificationType.AddAllowedComponents, applier },
                { MediumModificationType.RemoveAllowedComponents, applier },
                { MediumModificationType.AddDeniedComponents, deniedComponentsApplier },
                { MediumModificationType.RemoveDeniedComponents, deniedComponentsApplier }
            };
        }

        /// <summary>
        /// Every scalar property goes through the bulk property-path update except
        /// MediumTimeProfile, which needs its own applier because it calls SetTimeProfileToMedia.
        /// Unlike the FocusPro table, this one has CommunicationFunction and MediumTimeProfile but
        /// not AutoUpdateDistance.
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
                { MediumModificationType.MediumTimeProfile, new MediumTimeProfileModificationGroupApplier() },
                { MediumModificationType.AutoUpdateDateActive, standardApplier },
                { MediumModificationType.CollectEvents, standardApplier },
                { MediumModificationType.CollectBatteryStatus, standardApplier },
                { MediumModificationType.CommunicationFunction, standardApplier },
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
