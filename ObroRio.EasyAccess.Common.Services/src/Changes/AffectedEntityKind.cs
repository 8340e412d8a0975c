namespace ObroRio.EasyAccess.Common.Services.Changes
{
    /// <summary>
    /// The kind of affected entities.
    /// </summary>
    public enum AffectedEntityKind
    {
        /// <summary>
        /// Component (SC).
        /// </summary>
        Component = 0,

        /// <summary>
        /// Medium (TE).
        /// </summary>
        Medium,

        /// <summary>
        /// UIU Device. 
        /// </summary>
        UiuDevice,

        /// <summary>
        /// VNT Device.
        /// </summary>
        VntDevice
    }
}
