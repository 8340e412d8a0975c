/*
 * Extends the component service with lookups centred on media and access profiles: components that
 * black-list a given medium, access profiles holding it, and removing a medium from components'
 * denied media. It also loads electronic components with entry points, access profiles or allowed
 * media for the current locking plan. Every IComponentsManager member is inherited, so an
 * implementation serves both contracts.
 */
using System;
using System.Collections.Generic;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Common.Services
{
    public interface IComponentsManagerStandardAndFocus : IComponentsManager
    {
        IEnumerable<Tuple<ElectronicComponent, EntryPoint>> GetAllElectronicComponentsWithEntryPointsForCurrentLockingPlan();

        AccessProfile GetAccessProfileAssociatedWithElectronicComponent(int componentId);

        IEnumerable<ElectronicComponent> GetComponentsWithBlacklistedMedium(int mediumId);
        IEnumerable<AccessProfile> GetComponentAccessProfilesWithAssignedMedium(int mediumId);

        IEnumerable<Tuple<ElectronicComponent, EntryPoint>> GetAllElectronicComponentsWithAccessProfilesAndEntryPointsForCurrentLockingPlan();
        /// <summary>
        /// Takes the medium entity itself, whereas the medium lookups above take its int id.
        /// </summary>
        void RemoveMediumFromComponentsDeniedMedia(ElectronicMediumBase medium);
        IEnumerable<ElectronicComponent> GetAllElectronicComponentForLockingPlanIncludingAllowedMedia();
        IEnumerable<Tuple<ElectronicComponent, EntryPoint>> GetAllElectronicComponentsForMediumMassEdit();
    }
}
