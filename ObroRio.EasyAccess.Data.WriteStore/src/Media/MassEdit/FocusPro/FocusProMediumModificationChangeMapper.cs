/*
 * Extends the base medium change mapping with the FocusPro-only modification types, so that each
 * maps to the change type recorded for it. The base constructor runs first, so these entries join
 * whatever the base map already holds.
 */
using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
using ObroRio.EasyAccess.Data.WriteStore.Media.Mappers;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Media;

namespace ObroRio.EasyAccess.Data.WriteStore.Media.MassEdit.FocusPro
{
    public class FocusProMediumModificationChangeMapper : MediumModificationChangeMapper
    {
        public FocusProMediumModificationChangeMapper() : base()
        {
            Map.Add(MediumModificationType.CollectBatteryStatus, ChangeType.Medium_CollectBatteryStatus);
            Map.Add(MediumModificationType.AutoUpdateDistance, ChangeType.Medium_AutoUpdateDistance);
            Map.Add(MediumModificationType.AutoUpdateDateActive, ChangeType.Medium_AutoUpdateDateActive);
            // Add and Remove of a list map to the same change type, so both directions are
            // recorded as one kind of change; for example, RemoveDeniedComponents becomes
            // Component_DeniedMedia.
            Map.Add(MediumModificationType.AddAccessProfiles, ChangeType.Medium_AccessProfiles);
            Map.Add(MediumModificationType.RemoveAccessProfiles, ChangeType.Medium_AccessProfiles);
            Map.Add(MediumModificationType.AddDeniedComponents, ChangeType.Component_DeniedMedia);
            Map.Add(MediumModificationType.RemoveDeniedComponents, ChangeType.Component_DeniedMedia);
        }
    }
}
