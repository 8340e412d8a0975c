using System.Collections.Generic;

using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;

namespace ObroRio.EasyAccess.Common.Services.Utils
{
    /// <summary>
    /// Computes the memory block sizes that access and time profiles take up when written to locks.
    /// </summary>
    public interface IBlockSizeCalculator
    {
        /// <summary>
        /// Calculates and sets the block size for DoorGroups, TimeZones and DoorsForBlocking.
        /// </summary>
        void CalculateAndSetAccessProfileBlockSizes(AccessProfile accessProfile);

        /// <summary>
        /// Calculates the access profiles block size
        /// </summary>
        /// <param name="accessProfile">The AccessProfile</param>
        /// <returns>The Blocksize</returns>
        int CalculateAccessProfileBlockSize(AccessProfile accessProfile);

        /// <summary>
        /// Calculates the medium time profiles block size
        /// </summary>
        /// <param name="mediumTimeProfile">The MediumTimeProfile</param>
        /// <returns>The BlockSize</returns>
        int CalculateMediumTimeProfileBlockSize(MediumTimeProfile mediumTimeProfile);

        /// <summary>
        /// Calculates the timezones weight
        /// </summary>
        /// <param name="timeZone">The TimeZone</param>
        /// <returns>The weight</returns>
        int CalculateTimeZoneWeight(Data.Model.TimeProfiles.TimeZone timeZone);

        /// <summary>
        /// Calculates the door groups block size
        /// </summary>
        /// <param name="doorGroups">The DoorGroups</param>
        /// <returns>The BlockSize</returns>
        int CalculateDoorGroupBlockSize(ICollection<DoorGroup> doorGroups);

        /// <summary>
        /// Calcutes the door groups block size
        /// </summary>
        /// <param name="doorGroupsCount">The DoorGroups Count</param>
        /// <returns>The BlockSize</returns>
        int CalculateDoorGroupBlockSize(int doorGroupsCount);

        /// <summary>
        /// Calculates the allowed/denied components block size
        /// </summary>
        /// <param name="accessProfile">The AccessProfile</param>
        /// <returns>The BlockSize</returns>
        int CalculateAllowedDeniedComponentsBlockSize(AccessProfile accessProfile);

        /// <summary>
        /// Calculates the allowed/denied components block size
        /// </summary>
        /// <param name="allowedDeniedComponentsCount">The allowed/denied components count</param>
        /// <returns>The BlockSize</returns>
        int CalculateAllowedDeniedComponentsBlockSize(int allowedDeniedComponentsCount);
    }
}
