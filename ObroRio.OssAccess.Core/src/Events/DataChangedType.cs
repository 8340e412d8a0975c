namespace ObroRio.OssAccess.Core.Events
{
    /// <summary>
    /// Represents the type of data change.
    /// </summary>
    public enum DataChangedType
    {
        /// <summary>
        /// Initial component load.
        /// </summary>
        ComponentInitialized,
        /// <summary>
        /// Component Projects are cleared.
        /// </summary>
        ComponentNeutralized,
        /// <summary>
        /// Component configuration changed.
        /// </summary>
        ComponentChanged,
        /// <summary>
        /// Project management changed.
        /// </summary>
        ProjectChanged,
        /// <summary>
        /// Site management changed.
        /// </summary>
        SiteChanged,
    }
}
