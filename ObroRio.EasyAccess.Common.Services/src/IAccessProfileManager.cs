using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using TimeZone = ObroRio.EasyAccess.Data.Model.TimeProfiles.TimeZone;

namespace ObroRio.EasyAccess.Common.Services
{
    /// <summary>
    /// Describes the contract for the manager component which is in charge of the complete management of the electronic media's access profiles
    /// </summary>
    public interface IAccessProfileManager
    {
        /// <summary>
        /// Gets an <see cref="IEntityManipulator{TEntity,TId}"/> for manipulating access profiles
        /// </summary>
        IEntityManipulator<AccessProfile,int> AccessProfileManipulator { get; }

        /// <summary>
        /// Creates a new transient access profile, with just the <see cref="AccessProfile.LockingPlanId"/> and <see cref="AccessProfile.OwnerType"/> properties set
        /// </summary>
        AccessProfile CreateNew();

        /// <summary>
        /// Returns the access profiles of the current locking plan.
        /// </summary>
        IEnumerable<AccessProfile> GetAllForLockingPlan();

        /// <summary>
        /// Gets all access profiles with all dependencies (whether using approach: <c>Include</c> or approach: <c>Load</c>).
        /// <note type="caution">
        /// Because it's most likely that this results in a HUGE amount of data, therefore this method DOES NOT support demand loading
        /// </note>
        /// </summary>
        IEnumerable<AccessProfile> GetAllWithDetailsForCurrentLockingPlan();

        /// <summary>
        /// Gets all access profiles with at least the allowed components (and doorgroups if need be), but without any dependencies (no media, no timeprofile).
        /// These access profiles can be part of the current locking plan or an external one (if need be)
        /// </summary>
        /// <param name="onlyWithAssignedMedia">If set to <c>true</c>, resolves only the access profiles which are assigned to media in the lockingplan.
        /// Otherwise, all access profiles of the current lockingplan are resolved (with all dependencies)</param>
        IEnumerable<AccessProfile> GetAllWithAllowedComponentsForCurrentLockingPlan(bool onlyWithAssignedMedia = false);

        /// <summary>
        /// Gets all access profiles with all dependencies (including timezones, states) for the specified lockingplan, using the 'Load' approach
        /// </summary>
        IEnumerable<AccessProfile> GetAllWithDetailsForLockingPlan(int lockingplanId);

        /// <summary>
        /// Gets all access profiles with all the dependencies necessary for export
        /// </summary>
        IEnumerable<AccessProfile> GetAllForExport(int lockingplanId);

        /// <summary>
        /// Gets all access profiles for the current lockingplan including the media that have a medium time profile assigned
        /// </summary>
        IEnumerable<AccessProfile> GetAllForLockingPlanWithMediumTimeProfile();

        /// <summary>
        /// Gets all door groups from the current lockingplan
        /// </summary>
        /// <param name="includeComponents">If set to <c>true</c>, will load the door groups along with their components</param>
        IEnumerable<DoorGroup> GetDoorGroupsForLockingPlan(bool includeComponents = false);

        /// <summary>
        /// Gets all electronic components from the current lockingplan
        /// </summary>
        IEnumerable<ElectronicComponent> GetElectronicComponentsForLockingPlan();

        /// <summary>
        /// Gets all medium time profiles with their timezones from the current lockingplan
        /// </summary>
        IEnumerable<MediumTimeProfile> GetMediumTimeProfilesWithTimeZonesForLockingPlan();

        /// <summary>
        /// Gets the medium time profile for an access profile
        /// </summary>
        /// <param name="accessProfileId">The id of the access profile</param>
        MediumTimeProfile GetMediumTimeProfileForAccessProfile(int accessProfileId);

        /// <summary>
        /// Gets all details of a Door Group eagerly
        /// </summary>
        DoorGroup GetDoorGroupWithAllDetails(int doorGroupId);

        /// <summary>
        /// Validates the provided access profile for deletion
        /// </summary>
        ValidationResult<AccessProfile> Validate(AccessProfile entity);

        /// <summary>
        /// Validates the given property of the given access profile for deletion
        /// </summary>
        ValidationResult<AccessProfile> ValidateProperty(AccessProfile entity, Expression<Func<AccessProfile,object>> propertyDescriptor);

        /// <summary>
        /// Validates the size taken by the specified access profile on the attached media
        /// </summary>
        void ValidateAccessProfileSize(AccessProfile accessProfile, int blockSizeDifference, ValidationResult<AccessProfile> validationResult);

        /// <summary>
        /// Validates the size taken by the specified access profile on the attached media
        /// </summary>
        /// <param name="accessProfile">The profile.</param>
        /// <param name="blockSizeDifference">The old total block size.</param>
        ValidationResult<AccessProfile> ValidateAccessProfileSize(AccessProfile accessProfile, int blockSizeDifference);

        /// <summary>
        /// Validates if the given medium is capable of accommodating the expansion caused by adding or altering access profile components
        /// </summary>
        ValidationResult<StandardUseElectronicMedium> ValidateFutureMediumCapacity(StandardUseElectronicMedium electronicMedium, int occupiedSpaceDiff);

        /// <summary>
        /// Validates the number of door groups and electronic components allowed by the specified access profile
        /// </summary>
        void ValidateAccessProfileAssignments(IEnumerable<DoorGroup> allowedDoorGroups, IEnumerable<ElectronicComponent> allowedComponents, IEnumerable<ElectronicComponent> deniedComponents, ValidationResult<AccessProfile> validationResult);

        /// <summary>
        /// Validates the number of door groups and electronic components allowed by the specified access profile
        /// </summary>
        ValidationResult<AccessProfile> ValidateAccessProfileAssignments(AccessProfile accessProfile, IEnumerable<DoorGroup> allowedDoorGroups, IEnumerable<ElectronicComponent> allowedComponents, IEnumerable<ElectronicComponent> deniedComponents);

        /// <summary>
        /// Validates if the given access profile is ready for deletion
        /// </summary>
        ValidationResult<AccessProfile> CanDeleteAccessProfile(AccessProfile entity);

        /// <summary>
        /// Restores an access profile to its original state (as obtained from a repository) 
        /// </summary>
        /// <param name="untypedEntity"></param>
        void RevertChanges(object untypedEntity);

        /// <summary>
        /// Marks an access profile for being deleted from the database (upon the next call to the data context's <see cref="SaveChanges"/> method)
        /// </summary>
        void DeleteAccessProfile(int id);
        
        /// <summary>
        /// Gets all electronic FocusPro media
        /// </summary>
        IEnumerable<StandardUseElectronicMedium> GetElectronicFocusProMedia();

        /// <summary>
        /// Gets electronic media which can have the specified access profile assigned
        /// </summary>
        IEnumerable<StandardUseElectronicMedium> GetUnassignedElectronicMediaInCurrentLockingPlanForAccessProfile(int accessProfileId, bool asNoTracking = false);

        /// <summary>
        /// Gets electronic media which currently have the specified access profile assigned
        /// </summary>
        IEnumerable<StandardUseElectronicMedium> GetElectronicMediaInCurrentLockingPlanForAccessProfile(int accessProfileId, bool asNoTracking = false);

        /// <summary>
        /// Gets electronic media IDs which have the specified access profile assigned to them
        /// </summary>
        IEnumerable<int> GetElectronicMediaIdInCurrentLockingPlanForAccessProfile(int accessProfileId);

        /// <summary>
        /// Gets electronic media IDs which are affected by the specified access profile (i.e. they are on different medium capacity as the result of this access profile)
        /// </summary>
        IEnumerable<int> GetAffectedElectronicMediaIdInCurrentLockingPlanForAccessProfile(int accessProfileId);

        /// <summary>
        /// Assigns and unassigns media in accordance with the 3 parameters
        /// </summary>
        void ResolveMediaAssignment(AccessProfile accessProfile, IEnumerable<StandardUseElectronicMedium> assignedMedia, IEnumerable<StandardUseElectronicMedium> unassignedMedia);

        /// <summary>
        /// Configures the specified access profiles with the respective sets of <see cref="DoorGroup"/>, <see cref="ElectronicComponent">allowed</see> and <see cref="ElectronicComponent">denied</see> components
        /// </summary>
        void SetAssigmentsOnAccessProfile(AccessProfile accessProfile, IEnumerable<DoorGroup> allowedDoorGroups, IEnumerable<ElectronicComponent> allowedComponents, IEnumerable<ElectronicComponent> deniedComponents);

        /// <summary>
        /// Sets sizes of the media which are affected by the access profile's size change 
        /// </summary>
        void SetInfluencedMediaSizes(AccessProfile accessProfile, int sizeDifference);

        /// <summary>
        /// Inserts or updates an access profile
        /// </summary>
        void InsertOrUpdateAccessProfile(AccessProfile entity);

        /// <summary>
        /// Calculates the block size of an access profile given its assigned door groups, components and medium time profile
        /// </summary>
        int CalculateAccessProfileBlockSize(AccessProfile accessProfile);

        /// <summary>
        /// Calculates the block size of a medium time profile
        /// </summary>
        int CalculateMediumTimeProfileBlockSize(MediumTimeProfile mediumTimeProfile);

        /// <summary>
        /// Calculates the weight of a <see cref="TimeZone"/>
        /// </summary>
        int CalculateTimeZoneWeight(TimeZone timeZone);

        /// <summary>
        /// Calculates the block size of a set of door groups
        /// </summary>
        int CalculateDoorGroupBlockSize(ICollection<DoorGroup> doorGroups);

        /// <summary>
        /// Calculates the block size of a given number of door groups
        /// </summary>
        int CalculateDoorGroupBlockSize(int doorGroupsCount);

        /// <summary>
        /// Calculates the block size of the collection of <see cref="AccessProfile.AllowedComponents"/> + <see cref="AccessProfile.DeniedComponents"/> contained in the <see cref="AccessProfile"/>
        /// </summary>
        int CalculateAllowedDeniedComponentsBlockSize(AccessProfile accessProfile);

        /// <summary>
        /// Calculates the block size of the specified number of allowed + denied <see cref="ElectronicComponent"/>
        /// </summary>
        int CalculateAllowedDeniedComponentsBlockSize(int allowedDeniedComponentsCount);

        /// <summary>
        /// Gets the <see cref="MediumCapacity"/> which, for the specified <see cref="AccessProfile"/> contains the smallest amount of free space
        /// </summary>
        MediumCapacity GetMediumCapacityWithSmallestFreeSpace(AccessProfile accessProfile);

        /// <summary>
        /// Gets the electronic media which are currently assigned to the specified access profile
        /// </summary>
        IEnumerable<StandardUseElectronicMedium> GetCurrentLockingPlanMediaForAccessProfile(int profileId);

        /// <summary>
        /// Gets the electronic media which are pending membership with the specified access profile
        /// </summary>
        IEnumerable<StandardUseElectronicMedium> GetMediaForAccessProfile(int profileId);

        /// <summary>
        /// Gets all <see cref="TimeZoneState"/> IDs and their names as a dictionary
        /// </summary>
        IDictionary<int, string> GetTimeZoneStatesIdsAndNames();

        /// <summary>
        /// Gets the access profile with the given ID with all dependent entities
        /// </summary>
        AccessProfile GetAccessProfileWithDetails(int accessProfileId);

        /// <summary>
        /// Gets the access profile with the given ID, whose only purpose with this lockingplan is to display data in the user interface grid
        /// </summary>
        AccessProfile GetAccessProfileForGridRow(int accessProfileId);

        /// <summary>
        /// Gets the access profile with the given ID with only the electronic media assigned to it
        /// </summary>
        AccessProfile GetAccessProfileWithAssignedMedia(int accessProfileId);

        /// <summary>
        /// Gets the access profile with the given ID with only the components assigned to it
        /// </summary>
        AccessProfile GetAccessProfileWithAssignedComponents(int accessProfileId);

        /// <summary>
        /// Gets the access profile with the given ID with no dependent entities
        /// </summary>
        AccessProfile GetAccessProfile(int accessProfileId);

        /// <summary>
        /// Forces the specified access profile to refresh itself, along with all related entities (e.g. those entity relationships which are explicitly loaded, such as with the <c>Load</c> method)
        /// </summary>
        void ReloadAccessProfile(AccessProfile accessProfile);

        /// <summary>
        /// Gets all door group IDs and names as a dictionary
        /// </summary>
        IDictionary<int, string> GetDoorGroupIdsAndNames(bool refresh = false);

        /// <summary>
        /// Gets all access profile IDs and names as a dictionary
        /// </summary>
        IDictionary<int, string> GetAccessProfileIdsAndNames(bool refresh = false);
    }
}
