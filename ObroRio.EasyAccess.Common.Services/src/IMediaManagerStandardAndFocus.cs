using System;
using System.Collections.Generic;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Common.Services
{
    /// <summary>
    /// Because IMedia is also used for Standard and Focus System.
    /// There will be no changes on standardsystem, because it do not be for hte next time.
    /// These are methods which are only needed for Standard and Focus.
    /// </summary>
    public interface IMediaManagerStandardAndFocus : IMediaManager
    {
        /// <summary>
        /// Gets all standard and focus use electronic responsible media with group distinction.
        /// </summary>
        IEnumerable<Medium>
            GetAllStandardUseElectronicNonServiceMediaFullDetailsForLockingPlan(int lockingplanId);

        /// <summary>
        /// Gets all AccessProfile standard and focus details from Medium AccessProfileAssignments With Medium.
        /// </summary>
        /// <param name="mediumId">
        /// The medium identifier.
        /// </param>
        /// <param name="asNoTracking">Determines whether the entities should be loaded NoTracking</param>
        /// <returns>
        /// The enumeration of <see cref="AccessProfile"/> instances
        /// </returns>
        AccessProfile GetMediumAccessProfileWithStandardAndFocusDetails(
            int? mediumId,
            bool asNoTracking = false);

        /// <summary>
        /// Gets all electronic components for medium.
        /// </summary>
        /// <param name="mediumId">
        /// The medium id.
        /// </param>
        /// <returns>
        /// Tuple of <see cref="ElectronicComponent"/> and  <see cref="EntryPoint"/>
        /// </returns>
        IEnumerable<Tuple<ElectronicComponent, EntryPoint>>
            GetElectronicComponentsForMedium(int mediumId);

        /// <summary>
        /// Gets all electronic components with access profiles and entry points for medium.
        /// </summary>
        /// <param name="mediumId">
        /// The medium id.
        /// </param>
        /// <returns>
        /// Tuple of <see cref="ElectronicComponent"/>, <see cref="AccessProfile"/> and  <see cref="EntryPoint"/>
        /// </returns>
        IEnumerable<Tuple<ElectronicComponent, AccessProfile, EntryPoint>>
            GetAllElectronicComponentsWithAccessProfilesAndEntryPointsForMedium(int mediumId);

        /// <summary>
        /// Gets a medium including the assigned access profiles by its identifier for Standard and Focus Systems.
        /// </summary>
        /// <param name="id">
        /// The <see cref="Medium"/> identifier
        /// </param>
        /// <returns>
        /// A <see cref="Medium"/> instance
        /// </returns>
        StandardUseElectronicMedium GetElectronicMediumFullDetailsForStandardAndFocus(int id);
    }
}
