namespace ObroRio.EasyAccess.Data.WriteStore.Media.MassEdit.Standard
{
    using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
    using ObroRio.EasyAccess.Data.WriteStore.Media.Mappers;
    using ObroRio.EasyAccess.Data.WriteStore.Modifications.Media;

    /// <summary>
    /// Concrete standard medium modification change mapper.
    /// </summary>
    public class StandardModificationChangeMapper : MediumModificationChangeMapper
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StandardModificationChangeMapper"/> class.
        /// Initialized the map.
        /// </summary>
        public StandardModificationChangeMapper()
        {
            // Add and Remove of allowed components map to the same change type, so both kinds of
            // edit produce the same change record kind.
            this.Map.Add(MediumModificationType.MediumTimeProfile, ChangeType.AccessProfile_MediumTimeProfile);
            this.Map.Add(MediumModificationType.AddAllowedComponents, ChangeType.Component_AllowedMedia);
            this.Map.Add(MediumModificationType.RemoveAllowedComponents, ChangeType.Component_AllowedMedia);
        }
    }
}
