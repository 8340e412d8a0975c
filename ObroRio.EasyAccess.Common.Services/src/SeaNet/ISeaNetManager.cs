namespace ObroRio.EasyAccess.Common.Services.SeaNet
{
    using System.Collections.Generic;

    /// <summary>
    /// Lookup tables for networked devices. Values are cached, and refresh set to true re-reads
    /// them from the local database.
    /// </summary>
    public interface ISeaNetManager
    {
        /// <summary>
        /// Returns the possible functional statuses and their translations ordered by Id.
        /// </summary>
        /// <param name="refresh">If true, the cached values are ignored and re-read from the local db.</param>
        IDictionary<int, string> GetSeaNetFunctionalStatusIdsAndNames(bool refresh = false);

        /// <summary>
        /// Returns the possible IP address connection types and their translations ordered by Id.
        /// </summary>
        /// <param name="refresh">If true, the cached values are ignored and re-read from the local db.</param>
        IDictionary<int, string> GetIpAddressConnectionTypesIdsAndNames(bool refresh = false);
    }
}
