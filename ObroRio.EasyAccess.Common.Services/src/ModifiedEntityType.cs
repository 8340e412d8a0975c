namespace ObroRio.EasyAccess.Common.Services
{
    /// <summary>
    /// Modification types in the context of transaction. 
    /// </summary>
    public enum ModifiedEntityType
    {
        /// <summary>
        /// Medium (te) has been modified.
        /// </summary>
        ElectronicMedium,

        /// <summary>
        /// Access profile has been modified.
        /// </summary>
        AccessProfile,

        /// <summary>
        /// Component (SC) has been modified.
        /// </summary>
        ElectronicComponent,

        /// <summary>
        /// Door group (TG) has been modified.
        /// </summary>
        DoorGroup,

        /// <summary>
        /// Holiday (calendar) has been modified.
        /// </summary>
        Calendar,

        /// <summary>
        /// Time zone has been modified.
        /// </summary>
        TimeZone,

        /// <summary>
        /// Medium time profile has been modified.
        /// </summary>
        MediumTimeProfile,

        /// <summary>
        /// Component time profile has been modified.
        /// </summary>
        ComponentTimeProfile,

        /// <summary>
        /// UIU device has been modified.
        /// </summary>
        UiuDevice,

        /// <summary>
        /// VNT device has been modified.
        /// </summary>
        VntDevice
    }
}
