namespace ObroRio.EasyAccess.Common.Services.Infrastructure
{
    /// <summary>
    /// Checks for a newer installer. Unless forceCheck is true, a recent check may be reused
    /// instead of querying again.
    /// </summary>
    public interface IVersionManager
    {
        /// <summary>
        /// Checks for new version of the installer.
        /// </summary>
        /// <param name="forceCheck">Check version even if it was checked recently.</param>
        /// <returns>Information to the newest version of the installer.</returns>
        NewInstallerInformation CheckForNewInstallerVersion(bool forceCheck);
    }
}
