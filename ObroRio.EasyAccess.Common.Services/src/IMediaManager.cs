using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Matrix;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;

namespace ObroRio.EasyAccess.Common.Services
{
    /// <summary>
    /// Defines the media manager operations
    /// </summary>
    public interface IMediaManager : ITimeProfileManager, ITimeZoneManager
    {
        /// <summary>
        /// Gets the manipulator for <see cref="Medium"/> entities
        /// </summary>
        IEntityManipulator<Medium, int> MediaManipulator { get; }

        /// <summary>
        /// Gets the manipulator for <see cref="MediaDepot"/> entities
        /// </summary>
        IEntityManipulator<MediaDepot, int> MediaDepotManipulator { get; }

        /// <summary>
        /// Revert changes performed on the <see cref="Medium"/> object
        /// </summary>
        /// <param name="untypedEntity">a <see cref="Medium"/> entity instance</param>
        void RevertChanges(object untypedEntity);

        /// <summary>
        /// Revert the changes of the <see cref="Medium"/>.
        /// </summary>
        /// <param name="medium">The <see cref="Medium"/>, on whom the changes should be reverted.</param>
        void RevertChanges(Medium medium);

        /// <summary>
        /// Revert the <see cref="MediumCapacity"/>.
        /// </summary>
        /// <param name="mediumCapacity">The <see cref="MediumCapacity"/>, on which the changes should be reverted.</param>
        void MediumCapacityRevertChanges(MediumCapacity mediumCapacity);

        /// <summary>
        /// Validates a property of a <see cref="Medium"/> against the data annotations in the model
        /// </summary>
        /// <param name="entity">The media entity containing the property</param>
        /// <param name="propertyDescriptor">
        /// A expression denoting the property on the entity that should be validated
        /// </param>
        /// <returns></returns>
        ValidationResult<Medium> ValidateMediaProperty(Medium entity,
            Expression<Func<Medium, object>> propertyDescriptor);

        /// <summary>
        /// Validates the <see cref="Medium"/> against the data annotations in the model and ensures the current property combination is allowed by business rules.
        /// </summary>
        /// <param name="entity">The entity.</param>       
        /// <returns>The validation result.</returns>
        ValidationResult<Medium> ValidateMedium(Medium entity);

        /// <summary>
        /// Updates the media entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        void UpdateMedium(Medium entity);

        /// <summary>
        /// Gets all electronic responsible mediums.
        /// </summary>
        /// <returns>The enumeration of <see cref="Medium"/> instances.</returns>
        IEnumerable<ElectronicMediumBase> GetElectronicMediaForDialogList();

        /// <summary>
        /// Finds the medium.
        /// </summary>
        /// <param name="mediumCode">
        /// The medium code.
        /// </param>
        /// <param name="lockingplanCompanyCode">
        /// The locking plan company code.
        /// </param>
        /// <returns>
        /// The <see cref="StandardUseElectronicMedium"/> instance with the <paramref name="mediumCode"/> and the <paramref name="lockingplanCompanyCode"/>.
        /// </returns>
        StandardUseElectronicMedium FindMedium(int mediumCode, int lockingplanCompanyCode);

        /// <summary>
        /// Finds the medium in the current locking plan.
        /// </summary>
        /// <param name="mediumCode">
        /// The medium code.
        /// </param>
        /// <returns>
        /// The <see cref="StandardUseElectronicMedium"/> instance with the <paramref name="mediumCode"/>.
        /// </returns>
        StandardUseElectronicMedium FindMedium(int mediumCode);

        /// <summary>
        /// Gets all designation codes used by media in current lockingplan.
        /// </summary>
        /// <returns>The enumeration of <see cref="Medium"/> instances.</returns>
        IEnumerable<string> GetAllDesignationCodesUsedByMediaInLockingPlan();

        /// <summary>
        /// Gets all responsible mediums.
        /// </summary>
        /// <returns>The enumeration of <see cref="Medium"/> instances.</returns>
        IEnumerable<Medium> GetAllMedia(int lockingplanId, bool includeElectronic = true,
            bool includeMechanical = true, bool includeMutation = true, bool includeInitialization = true,
            bool includeFreepass = true, bool includeForeign = false);

        /// <summary>
        /// Gets all media for the grid (Without AccessProfiles few details).
        /// </summary>
        /// <returns>The enumeration of <see cref="Medium"/> instances.</returns>
        IEnumerable<Medium> GetAllMediaForGrid(int lockingPlanId, bool includeElectronic = true,
            bool includeMechanical = true, bool includeMutation = true, bool includeInitialization = true,
            bool includeFreepass = true);

        /// <summary>
        /// Gets all active <see cref="Medium"/> by <see cref="KeyType"/>.
        /// Also call <see cref="MediumStatus"/> function. If keyTypeId filter is zero than no <see cref="KeyType"/> filter will be applicable.
        /// </summary>
        /// <returns>
        /// The enumeration of <see cref="Medium"/> instances.
        /// </returns>
        IEnumerable<Medium> GetAllActiveMediaStatus(int keyTypeId);

        /// <summary>
        /// Gets a medium by its identifier
        /// </summary>
        /// <param name="id">the <see cref="Medium"/> identifier</param>
        /// <returns>An <see cref="Medium"/> instance</returns>
        Medium GetMediumFullDetails(int id);

        /// <summary>
        /// Gets a medium by its identifier
        /// </summary>
        /// <param name="id">the <see cref="Medium"/> identifier</param>
        /// <returns>An <see cref="Medium"/> instance</returns>
        StandardUseElectronicMedium GetMediumWithAccessProfiles(int id);

        /// <summary>
        /// Gets all electronic responsible media with full details for current locking plan.
        /// </summary>
        /// <returns>The enumeration of <see cref="Medium"/> instances.</returns>
        IEnumerable<StandardUseElectronicMedium> GetAllElectronicMediaWithFullDetailAccessProfilesForCurrentLockingPlan();

        /// <summary>
        /// Gets all electronic focus plus responsible media with full details for current locking plan.
        /// </summary>
        /// <returns>The enumeration of <see cref="FocusPlusElectronicMedium" /> instances.</returns>
        IEnumerable<FocusPlusElectronicMedium> GetAllFocusPlusMediaWithFullDetailAccessProfilesForCurrentLockingPlan();

        /// <summary>
        /// Gets the electronic component Ids, which a electronic medium can open.
        /// Therefore the AccessProfiles assigned to this medium are used to resolve this.
        /// </summary>
        /// <param name="medium">
        /// The medium.
        /// </param>
        /// <returns>
        /// The <see cref="IEnumerable"/>.
        /// </returns>
        IEnumerable<int> GetElectronicComponentIdsForElectronicMedium(StandardUseElectronicMedium medium);

        /// <summary>
        /// Gets the electronic medium codes.
        /// </summary>
        /// <returns>
        /// The <see cref="IReadOnlyDictionary{TKey,TValue}"/>.
        /// </returns>
        IReadOnlyDictionary<int, int> GetElectronicMediumCodes();

        /// <summary>
        /// Gets a electronical medium by its identifier
        /// </summary>
        /// <param name="id">the medium identifier</param>
        /// <returns>An medium instance</returns>
        ElectronicMediumBase GetElectronicMediumBase(int id);

        /// <summary>
        /// Gets a medium by its identifier
        /// </summary>
        /// <param name="id">the <see cref="Medium"/> identifier</param>
        /// <returns>An <see cref="Medium"/> instance</returns>
        StandardUseElectronicMedium GetElectronicMediumFullDetails(int id);

        /// <summary>
        /// Gets a medium by its identifier
        /// </summary>
        /// <param name="id">the <see cref="Medium"/> identifier</param>
        /// <returns>An <see cref="Medium"/> instance</returns>
        TMedium GetElectronicMediumFullDetails<TMedium>(int id) where TMedium : ElectronicMediumBase;

        /// <summary>
        /// Gets a medium including the assigned access profiles by its identifier.
        /// </summary>
        /// <param name="id">
        /// The <see cref="Medium"/> identifier
        /// </param>
        /// <returns>
        /// A <see cref="Medium"/> instance
        /// </returns>
        StandardUseElectronicMedium GetElectronicMedium(int id);

        /// <summary>
        /// Gets the medium full details and profiles.
        /// </summary>
        /// <param name="id">
        /// The medium identifier.
        /// </param>
        /// <returns>
        /// The <see cref="Medium"/> instance with all details and profiles.
        /// </returns>
        StandardUseElectronicMedium GetElectronicMediumFullDetailsAndProfiles(int id);

        /// <summary>
        /// Gets all electronic responsible media with full details.
        /// </summary>
        /// <returns>The enumeration of <see cref="Medium"/> instances.</returns>
        IEnumerable<StandardUseElectronicMedium> GetAllElectronicMediaFullDetails();

        /// <summary>
        /// Gets all electronic responsible media with full details for <see cref="MediumTimeProfile"/>.
        /// </summary>
        /// <returns>The enumeration of <see cref="Medium"/> instances.</returns>
        IEnumerable<StandardUseElectronicMedium> GetAllElectronicMediaForTimeProfile();

        /// <summary>
        /// Gets all electronic responsible media with full details for <see cref="MediumTimeProfile"/> whose time profile Id is not the given timeProfile Id or media Id is not the given Id.
        /// </summary>
        /// <returns>The enumeration of <see cref="Medium"/> instances.</returns>
        IEnumerable<StandardUseElectronicMedium> GetAllElectronicMediaForTimeProfile(int timeProfileId);

        /// <summary>
        /// Gets all electronic responsible media with full details for <see cref="MediumTimeProfile"/>.
        /// </summary>
        /// <returns>The enumeration of <see cref="Medium"/> instances.</returns>
        IEnumerable<StandardUseElectronicMedium> GetAllElectronicMediaForFullMutation();

        /// <summary>
        /// Gets all electronic responsible media with full details.
        /// </summary>
        /// <returns>The enumeration of <see cref="Medium"/> instances.</returns>
        IEnumerable<ElectronicMediumBase> GetAllElectronicMediaWithDetailsForComponentDetail();

        /// <summary>
        /// Gets the media information for the mutation medium wizard.
        /// </summary>
        /// <param name="id">
        /// The medium id.
        /// </param>
        /// <param name="philosophy">
        /// The philosophy.
        /// </param>
        /// <returns>
        /// Tuple with <see cref="Medium"/>, all electronic media with details and all <see cref="AccessProfile"/>s.
        /// </returns>
        Tuple<StandardUseElectronicMedium, AccessProfile, IEnumerable<Data.Model.TimeProfiles.TimeZone>> GetElectronicMediumForMutation(
           int id,
           Philosophy philosophy);

        Tuple<StandardUseElectronicMedium, AccessProfile, IEnumerable<Data.Model.TimeProfiles.TimeZone>, IEnumerable<ElectronicComponent>> GetElectronicMediumForMutationFull(
            int id,
            Philosophy philosophy);

        /// <summary>
        /// Gets all mutation media with full details.
        /// </summary>
        /// <returns>The enumeration of <see cref="Medium"/> instances.</returns>
        IEnumerable<MutationMedium> GetAllMutationMediaFullDetails();

        /// <summary>
        /// Gets a mutation medium with full details by its medium code
        /// </summary>
        /// <param name="mutationMediumCode">the mutation medium code</param>
        /// <returns>An mutation medium instance</returns>
        MutationMedium GetMutationMediumByMediumCodeFullDetails(int mutationMediumCode);

        /// <summary>
        /// Gets all initialization media with full details for current locking plan.
        /// </summary>
        /// <returns>The enumeration of <see cref="InitializationMedium"/> instances.</returns>
        IEnumerable<InitializationMedium> GetAllInitializationMediaFullDetailsForCurrentLockingPlan();

        /// <summary>
        /// Gets all initialization media with full details for locking plan.
        /// </summary>
        /// <returns>The enumeration of <see cref="InitializationMedium"/> instances.</returns>
        IEnumerable<InitializationMedium> GetAllInitializationMediaFullDetailsForLockingPlan(int lockingplanId);

        /// <summary>
        /// Creates a new <see cref="MediaDepot"/> instance
        /// </summary>
        /// <returns>An <see cref="MediaDepot"/> instance</returns>
        MediaDepot CreateNewMediaDepot();

        /// <summary>
        /// Inserts or updates the mediaDepot instance.
        /// </summary>
        /// <param name="mediaDepot">The mediaDepot instance to update</param>
        void InsertOrUpdateMediaDepot(MediaDepot mediaDepot);

        /// <summary>
        /// Validates a property of a <see cref="MediaDepot"/> against the data annotations in the model
        /// </summary>
        /// <param name="entity">The media entity containing the property</param>
        /// <param name="propertyDescriptor">
        /// A expression denoting the property on the entity that should be validated
        /// </param>
        /// <returns></returns>
        ValidationResult<MediaDepot> ValidateMediaDepotProperty(MediaDepot entity,
            Expression<Func<MediaDepot, object>> propertyDescriptor);

        /// <summary>
        /// Validates the <see cref="MediaDepot"/> against the data annotations in the model and ensures the current property combination is allowed by business rules.
        /// </summary>
        /// <param name="entity">The entity.</param>       
        /// <returns>The validation result.</returns>
        ValidationResult<MediaDepot> ValidateMediaDepot(MediaDepot entity);

        /// <summary>
        /// Gets all registered media depots
        /// </summary>
        /// <returns>An enumeration of <see cref="MediaDepot"/> instances</returns>
        IEnumerable<MediaDepot> GetAllMediaDepot(bool asNoTracking = false);

        /// <summary>
        /// Gets all registered media depots from current lockingplan
        /// </summary>
        /// <returns>An enumeration of <see cref="MediaDepot"/> instances</returns>
        IEnumerable<MediaDepot> GetAllMediaDepotForCurrentLockingPlan();

        /// <summary>
        /// Gets all registered media depots from locking plan
        /// </summary>
        /// <returns>An enumeration of <see cref="MediaDepot"/> instances</returns>
        IEnumerable<MediaDepot> GetAllMediaDepotForLockingPlan(int lockingplanId);

        /// <summary>
        /// Determines whether a depot contains any associated media
        /// </summary>
        /// <param name="mediaDepot">the media depot to check</param>
        /// <returns>yes/no</returns>
        bool DepotContainsMedia(MediaDepot mediaDepot);

        /// <summary>
        /// Checks whether the specified media depot is in use by a media
        /// and may not be deleted.
        /// </summary>
        /// <param name="mediaDepot">the media depot to check</param>
        /// <returns>yes/no</returns>
        ValidationResult<MediaDepot> CanDeleteMediaDepot(MediaDepot mediaDepot);

        /// <summary>
        /// Deletes the media depot using the specified identifier.
        /// </summary>
        /// <param name="mediaDepotId">the media depot to delete</param>
        void DeleteMediaDepot(int mediaDepotId);

        /// <summary>
        /// Gets all AccessProfiles from CurrentLockingPlan And Medium.
        /// </summary>
        /// <param name="mediumId">
        /// The medium identifier.
        /// </param>
        /// <param name="asNoTracking">Determines whether the entities should be loaded NoTracking</param>
        /// <returns>
        /// The enumeration of <see cref="AccessProfile"/> instances
        /// </returns>
        IEnumerable<AccessProfile> GetLostMediumWizardAccessProfilesInCurrentLockingPlanForMedia(int mediumId, bool asNoTracking = false);

        IEnumerable<AccessProfile> GetAccessProfilesInCurrentLockingPlanForMedia(int? mediumId, bool asNoTracking = false);

        IEnumerable<AccessProfile> GetAccessProfilesInCurrentLockingPlanForMediaExtended(int? mediumId, bool asNoTracking = false);

        /// <summary>
        /// Gets all media management statuses.
        /// </summary>
        /// <returns>The enumeration of <see cref="MediaManagementStatus"/> instances.</returns>
        IEnumerable<MediaManagementStatus> GetAllMediaManagementStatuses(bool refresh = false);

        /// <summary>
        /// Gets all the media management status id and name with explicite closed connection.
        /// </summary>
        /// <returns>A list of key-value pair with Id and Name</returns>
        IDictionary<int, string> GetMediaManagementStatusIdAndName();

        /// <summary>
        /// Gets all person groups.
        /// </summary>
        /// <param name="refresh">Determines whether the repository should be refreshed before data is loaded.</param>
        /// <returns>All Person group.</returns>
        IDictionary<int, string> GetPersonGroups(bool refresh = false);

        /// <summary>
        /// Gets the manipulator for <see cref="MediumTimeProfile"/> entities
        /// </summary>
        IEntityManipulator<MediumTimeProfile, int> MediumTimeProfileManipulator { get; }

        /// <summary>
        /// Gets all medium time profiles.
        /// </summary>
        /// <returns>All medium time profiles.</returns>
        IEnumerable<MediumTimeProfile> GetMediumTimeProfilesForCurrentLockingPlan();

        /// <summary>
        /// Gets all medium time profiles including details.
        /// </summary>
        /// <returns>All medium time profiles including details.</returns>
        IEnumerable<MediumTimeProfile> GetMediumTimeProfilesWithDetailsForCurrentLockingPlan();

        /// <summary>
        /// Gets all medium time profiles including details for locking plan.
        /// </summary>
        /// <returns>All medium time profiles including details.</returns>
        IEnumerable<MediumTimeProfile> GetMediumTimeProfilesWithDetailsForLockingPlan(int lockingplanId);

        /// <summary>
        /// Gets a medium time profile including details.
        /// </summary>
        /// <param name="mediumTimeProfileId">The medium time profile id.</param>
        /// <returns>Medium time profile.</returns>
        MediumTimeProfile GetMediumTimeProfileIncludingDetails(
            int mediumTimeProfileId);

        /// <summary>
        /// Creates a new medium time profile.
        /// </summary>
        /// <returns>A new medium time profile.</returns>
        MediumTimeProfile CreateNewMediumTimeProfile();

        /// <summary>
        /// Inserts or updates a medium time profile.
        /// </summary>
        /// <param name="mediumTimeProfile">The medium time profile.</param>
        void InsertOrUpdateMediumTimeProfile(MediumTimeProfile mediumTimeProfile);

        /// <summary>
        /// Deletes the medium time profile.
        /// </summary>
        /// <param name="mediumTimeProfile">The medium time profile.</param>
        void DeleteMediumTimeProfile(MediumTimeProfile mediumTimeProfile);

        /// <summary>
        /// Reverts the medium time profile changes.
        /// </summary>
        /// <param name="mediumTimeProfile">The medium time profile.</param>
        void RevertMediumTimeProfileChanges(MediumTimeProfile mediumTimeProfile);

        /// <summary>
        /// Determines whether a medium time profile can be deleted.
        /// </summary>
        /// <param name="mediumTimeProfile">The medium time profile.</param>
        /// <returns>Validation result with medium time profile.</returns>
        ValidationResult<MediumTimeProfile> CanDeleteMediumTimeProfile(
            MediumTimeProfile mediumTimeProfile);

        /// <summary>
        /// Validates a MediumTimeProfile.
        /// </summary>
        /// <param name="mediumTimeProfile">The medium time profile.</param>
        /// <returns>Validation result with medium time profile.</returns>
        ValidationResult<MediumTimeProfile> ValidateMediumTimeProfile(
            MediumTimeProfile mediumTimeProfile);

        /// <summary>
        /// Validates the medium time profile.
        /// </summary>
        /// <param name="mediumTimeProfile">The medium time profile.</param>
        /// <param name="propertyDescriptor">The property descriptor.</param>
        /// <returns>Validation result with medium time profile.</returns>
        ValidationResult<MediumTimeProfile> ValidateMediumTimeProfileProperty(
            MediumTimeProfile mediumTimeProfile,
            Expression<Func<MediumTimeProfile, object>> propertyDescriptor);

        /// <summary>
        /// Gets all access profiles without medium time profile.
        /// </summary>
        /// <returns>All access profiles without medium time profile.</returns>
        IEnumerable<AccessProfile> GetAllAccessProfilesWithoutMediumTimeProfile();

        /// <summary>
        /// Gets all access profiles which has the medium time profile with the given id.
        /// </summary>
        /// <param name="timeProfileId">
        /// The time profile id.
        /// </param>
        /// <returns>
        /// All access profiles which has a medium time profile with the given id
        /// </returns>
        IEnumerable<AccessProfile> GetTimeProfileAccessProfiles(int timeProfileId);

        /// <summary>
        /// Gets all affected media ids for medium time profile.
        /// </summary>
        /// <param name="timeProfileId">The time profile id.</param>
        /// <returns>Ids of the affected media.</returns>
        IEnumerable<int> GetAffectedMediaIdsForMediumTimeProfile(int timeProfileId);

        /// <summary>
        /// Resolves the access rights assignment.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="assignedAccessProfiles">The assigned access profiles.</param>
        void ResolveAccessRightsAssignment(
            MediumTimeProfile entity,
            IEnumerable<AccessProfile> assignedAccessProfiles);

        /// <summary>
        /// Gets all designations for current lockingplan.
        /// </summary>
        /// <returns>The enumeration of <see cref="Designation"/> instances.</returns>
        IEnumerable<Designation> GetDesignationsForCurrentLockingPlan();

        /// <summary>
        /// Gets all designations for lockingplan.
        /// </summary>
        /// <param name="lockingPlanId">The id of the current lockingplan.</param>
        /// <returns>The enumeration of <see cref="Designation"/> instances.</returns>
        IEnumerable<Designation> GetDesignationsForLockingPlan(int lockingPlanId);

        /// <summary>
        /// Updates the Designations order.
        /// </summary>
        /// <param name="modifiedDesignations">The Designations to modifed.</param>
        void UpdateDesignationsOrder(IEnumerable<Tuple<int, int>> modifiedDesignations);

        /// <summary>
        /// Gets the medium capacity by Id.
        /// </summary>
        /// <param name="mediumCapacityId">The Id of the medium capacity.</param>
        /// <returns>The <see cref="MediumCapacity"/> instance.</returns>
        MediumCapacity GetMediumCapacity(int mediumCapacityId);

        /// <summary>
        /// Validates a <see cref="IModelCollection"/> against the data annotations in the model.
        /// </summary>
        /// <param name="mediumCapacity">The model collection to validate.</param>       
        /// <returns>The validation result.</returns>
        ValidationResult<MediumCapacity> ValidateMediumCapacity(
            MediumCapacity mediumCapacity);

        /// <summary>
        /// Gets the blacklist components with entry points for the medium.
        /// </summary>
        /// <param name="mediumId">
        /// The medium id.
        /// </param>
        /// <returns>
        /// Tuple of <see cref="ElectronicComponent"/> and  <see cref="EntryPoint"/>
        /// </returns>
        IEnumerable<Tuple<ElectronicComponent, EntryPoint>> GetBlackListElectronicComponentsForMedium(
            int mediumId);

        /// <summary>
        /// Gets the matrices for locking plan.
        /// </summary>
        /// <param name="lockingPlanId">The locking plan id.</param>
        /// <returns><see cref="Matrix"/> list.</returns>
        IEnumerable<Matrix> GetMatricesForLockingPlan(int lockingPlanId);

        /// <summary>
        /// Gets all allowed mechanical components for medium.
        /// </summary>
        /// <param name="mediumId">
        /// The medium id.
        /// </param>
        /// <returns>
        /// Tuple of <see cref="ElectronicComponent"/> and  <see cref="EntryPoint"/>
        /// </returns>
        IEnumerable<Tuple<MechanicalComponent, EntryPoint, bool>> GetAllowedMechanicalComponentsForMedium(
            int mediumId);

        /// <summary>
        /// Gets the killed medium codes for current lockingplan.
        /// </summary>
        /// <returns>A list of killed medium codes.</returns>
        IEnumerable<int> GetKilledMediumCodesForCurrentLockingPlan();

        /// <summary>
        /// Indicates whether the medium can access this component.
        /// </summary>
        /// <param name="mediumId">The id of the medium.</param>
        /// <param name="component">The component accessed by the medium</param>
        /// <returns>A flag indicating if the medium contain the component.</returns>
        bool CanMediumAccessElectronicComponent(int mediumId, ElectronicComponent component);

        /// <summary>
        /// Reloads the media entity.
        /// </summary>
        /// <param name="entity">The media entity</param>
        void ReloadMedium(Medium entity);

        /// <summary>
        /// If the media entity is stale, change its state to unchanged.
        /// </summary>
        /// <param name="entity">The media entity</param>
        void EndEdit(Medium entity);

        /// <summary>
        /// Reloads the medium time profile entity.
        /// </summary>
        /// <param name="entity">The medium time profile entity</param>
        void ReloadMediumTimeProfile(MediumTimeProfile entity);

        /// <summary>
        /// Gets the mechanical components for initialization medium.
        /// </summary>
        /// <param name="medium">The initialization medium.</param>
        /// <returns>
        /// The <see cref="IEnumerable" />List containing component id, entrypoint and a zone if component is a electornic'.
        /// </returns>
        IEnumerable<Tuple<ElectronicComponent, EntryPoint, MechanicalComponent, bool>> GetInitializationMediumDetails(
            InitializationMedium medium);

        /// <summary>
        /// Inserts the initialization medium result.
        /// </summary>
        /// <param name="result">The result.</param>
        void InsertInitializationMediumResult(
            InitializationMediumResult result);

        /// <summary>
        /// Gets all functional status IDs and names.
        /// </summary>
        /// <returns>
        /// List of Key-Value pair of status id's and names
        /// </returns>
        IDictionary<int, string> GetFunctionalStatusIdsAndNames();

        /// <summary>
        /// Gets all Service Function IDs and names
        /// </summary>
        /// <returns>
        /// List of Key-Value pair of ServiceFunction id's and names
        /// </returns>
        IDictionary<int, string> GetServiceFunctionIdsAndNames();

        /// <summary>
        /// Gets all key type IDs and name.
        /// </summary>
        /// <returns>
        /// List of Key-Value pair of KeyType id's and names
        /// </returns>
        IDictionary<int, string> GetKeyTypeIdsAndName();

        /// <summary>
        /// Gets all multi application type IDs and name.
        /// </summary>
        /// <returns>
        /// List of Key-Value pair of MultiApplicationType id's and names
        /// </returns>
        IDictionary<int, string> GetMultiApplicationIdsAndName();

        /// <summary>
        /// Sets the <see cref="Medium.PersonId"/> to null for all <see cref="Medium"/> in <paramref name="lockingPlanId"/>.
        /// </summary>
        /// <param name="lockingPlanId">The lockingplan to clean.</param>
        void UnassignPeopleFromMediaInLockingPlan(int lockingPlanId);

        /// <summary>
        /// Checks whether the specified Medium can be deleted.
        /// </summary>
        /// <param name="entity">the entity to validate</param>
        /// <returns>the result of the validation</returns>
        ValidationResult<Medium> CanDeleteMedium(Medium entity);

        /// <summary>
        /// Deletes the specified entity
        /// </summary>
        /// <param name="id">the id</param>
        void DeleteMedium(int id);

        /// <summary>
        /// Revert changes performed on the entity graph and release the objects
        /// </summary>
        /// <param name="entity">a entity instance</param>
        void RevertChangesOnMedium(Medium entity);

        void UpdateIsKilled(IEnumerable<int> ids, bool value);
    }
}
