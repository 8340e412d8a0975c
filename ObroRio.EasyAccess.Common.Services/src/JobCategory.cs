namespace ObroRio.EasyAccess.Common.Services
{
    /// <summary>
    /// Job categories as described in the specification.
    /// </summary>
    public enum JobCategory
    {
        /// <summary>
        /// Medium related changes
        /// </summary>
        MediumJob,

        /// <summary>
        /// Mechanical and electronic component related changes
        /// </summary>
        ComponentJob
    }
}
