namespace ObroRio.EasyAccess.Common.Services.AccessRights
{
    using System;
    using System.Collections.Generic;

    using ObroRio.EasyAccess.Data.Model.AccessProfiles;
    using ObroRio.EasyAccess.Data.Model.Components;
    using ObroRio.EasyAccess.Data.Model.Media;

    /// <summary>
    /// Enum used to represent if an access profile has access to an item
    /// </summary>
    public enum AccessRightStatus
    {
        /// <summary>
        /// The profile grants no access to the item.
        /// </summary>
        NoAccess,

        /// <summary>
        /// The profile grants unrestricted access to the item.
        /// </summary>
        Allowed,

        /// <summary>
        /// Access is granted only within a time profile.
        /// </summary>
        TimeLimited,

        /// <summary>
        /// Access is explicitly refused, which differs from NoAccess where no right exists at all.
        /// </summary>
        Denied
    }

    /// <summary>
    /// Provides functionality for querying dependencies regarding access profiles.
    /// </summary>
    public interface IAccessRightsManager
    {
        /// <summary>
        /// Compiles the access information for the current Locking plan.
        /// </summary>
        /// <returns>An instance of <see cref="LockingPlanAccessInfo"/>.</returns>
        LockingPlanAccessInfo GetAccessInfoForCurrentLockingPlan();

        /// <summary>
        /// Gets the ids of all allowed components for the specified access profile.
        /// The allowed components are determined by querying the components
        /// of all doorgroups assigned to the access profile.
        /// </summary>
        /// <param name="accessProfileId">Id of the access profile.</param>
        /// <returns>List of allowed component entities.</returns>
        IEnumerable<int> GetAllowedComponentIdsForAccessProfile(int accessProfileId);

        /// <summary>
        /// Gets all media that have access profiles which allow to access the specified component
        /// </summary>
        /// <param name="componentId">The component id</param>
        /// <returns>Sequence of media </returns>
        IEnumerable<StandardUseElectronicMedium> GetAllowedMediaForComponent(int componentId);

        /// <summary>
        /// Gets the ids of all allowed doorgroups for the specified access profile.
        /// </summary>
        /// <param name="accessProfileId">Id of the access profile.</param>
        /// <returns>List of allowed doorgroup ids.</returns>
        IEnumerable<int> GetAllowedDoorGroupIdsForAccessProfile(int accessProfileId);

        /// <summary>
        /// Gets all electronic components which the medium with <paramref name="mediumId"/> is allowed to access.
        /// The result dictates which electronic component requires access validation.
        /// </summary>
        /// <param name="mediumId">Id of the medium to check electronic components for.</param>
        /// <returns>A sequence of tuples of all electronic components allowed to be accessed by a given medium accompanied by an entry point via which the component can be accessed.</returns>
        IEnumerable<Tuple<ElectronicComponent, EntryPoint>> GetAllowedElectronicComponentsForMedium(int mediumId);

        /// <summary>
        /// Same result as GetAllowedElectronicComponentsForMedium, but each tuple also carries the
        /// PermissionSource flags showing whether the right comes from the component, the medium or
        /// both.
        /// </summary>
        IEnumerable<Tuple<ElectronicComponent, EntryPoint, PermissionSource>> GetAllowedElectronicComponentsWithSourceForMedium(int mediumId);

        /// <summary>
        /// Returns all access profiles that allow access to the specified component.
        /// </summary>
        /// <param name="componentId">Component's id.</param>
        /// <returns>All access profiles that allow access to the specified component.</returns>
        IEnumerable<AccessProfile> GetAllowedAccessProfilesForElectronicComponent(int componentId);
    }
}
