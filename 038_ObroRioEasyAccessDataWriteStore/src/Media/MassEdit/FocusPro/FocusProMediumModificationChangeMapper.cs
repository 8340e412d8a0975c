using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
using ObroRio.EasyAccess.Data.WriteStore.Media.Mappers;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Media;

namespace ObroRio.EasyAccess.Data.WriteStore.Media.MassEdit.FocusPro
{
    public class FocusProMediumModificationChangeMapper : MediumModificationChangeMapper
    {
        public FocusProMediumModificationChangeMapper() : base()
        {
            // Adds FocusPro-only mappings on top of the base map. Dictionary.Add throws if the
            // base constructor already mapped the same type.
            Map.Add(MediumModificationType.CollectBatteryStatus, ChangeType.MediumBatteryLog);
            // Both add and remove of access profiles, and of denied components, produce the same
            // change type.
            Map.Add(MediumModificationType.AutoUpdateDistance, ChangeType.Fill);
            Map.Add(MediumModificationType.AutoUpdateDateActive, ChangeType.MediumValidityFrom);
            Map.Add(MediumModificationType.AddAccessProfiles, ChangeType.AccessProfile);
            Map.Add(MediumModificationType.RemoveAccessProfiles, ChangeType.AccessProfile);
            Map.Add(MediumModificationType.AddDeniedComponents, ChangeType.MediumDeniedComponent);
            Map.Add(MediumModificationType.RemoveDeniedComponents, ChangeType.MediumDeniedComponent);
        }
    }
}
