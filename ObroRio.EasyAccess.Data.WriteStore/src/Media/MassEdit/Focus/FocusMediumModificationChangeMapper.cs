/*
 * Fills the inherited map from each focus medium modification type to the change type recorded for
 * it; the focus handler creates one per instance and passes it to the change generator while a
 * mass edit is processed.
 */
namespace ObroRio.EasyAccess.Data.WriteStore.Media.MassEdit.Focus
{
    using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
    using ObroRio.EasyAccess.Data.WriteStore.Media.Mappers;
    using ObroRio.EasyAccess.Data.WriteStore.Modifications.Media;

    /// <summary>
    /// The modification change central class for mapping modification to changes.
    /// </summary>
    public class FocusMediumModificationChangeMapper : MediumModificationChangeMapper
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FocusMediumModificationChangeMapper"/> class.
        /// Intializes the mapping table.
        /// </summary>
        public FocusMediumModificationChangeMapper()
        {
            this.Map.Add(MediumModificationType.MediumTimeProfile, ChangeType.AccessProfile_MediumTimeProfile);
            this.Map.Add(MediumModificationType.CollectBatteryStatus, ChangeType.Medium_CollectBatteryStatus);
            this.Map.Add(MediumModificationType.AutoUpdateDateActive, ChangeType.Medium_AutoUpdateDateActive);
            // Adding and removing allowed components share one change type, so both directions are
            // recorded as the same access profile change.
            this.Map.Add(MediumModificationType.AddAllowedComponents, ChangeType.AccessProfile_AllowedComponents);
            this.Map.Add(MediumModificationType.RemoveAllowedComponents, ChangeType.AccessProfile_AllowedComponents);
            // Denied components are recorded against the component rather than the access profile,
            // with add and remove again sharing one change type.
            this.Map.Add(MediumModificationType.AddDeniedComponents, ChangeType.Component_DeniedMedia);
            this.Map.Add(MediumModificationType.RemoveDeniedComponents, ChangeType.Component_DeniedMedia);
        }
    }
}
