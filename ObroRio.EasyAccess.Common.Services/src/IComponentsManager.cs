/*
 * Declares the component service. Through its base interfaces it also carries every time-profile
 * and time-zone member. On top of them it covers components, component time profiles, statuses,
 * door groups, electronic and mechanical components with their entry points, calendars, and black-
 * and white-listed media. Several entity kinds share a lifecycle of Create, InsertOrUpdate,
 * Validate or ValidateProperty, Revert, CanDelete and Delete, each with an IEntityManipulator
 * keyed by int. Reads are split between the current locking plan and an explicit lockingplanId,
 * many take an asNoTracking flag defaulting to false, and lookup lists come back as id-to-name
 * dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Common.Core.Firmware;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Calendars;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using ObroRio.EasyAccess.Data.Model.Visualization;
using TimeZone = ObroRio.EasyAccess.Data.Model.TimeProfiles.TimeZone;

namespace ObroRio.EasyAccess.Common.Services
{
    public interface IComponentsManager : ITimeProfileManager, ITimeZoneManager
    {
        //Common
        IComponentsFirmware FirmwareTable { get; }
        /// <summary>
        /// Five manipulators sit here; ComponentTimeProfileManipulator is declared with the
        /// time-profile members below.
        /// </summary>
        IEntityManipulator<Component, int> ComponentsManipulator { get; }
        IEntityManipulator<DoorGroup, int> DoorGroupsManipulator { get; }
        IEntityManipulator<ElectronicComponent, int> ElectronicComponentManipulator { get; }
        IEntityManipulator<MechanicalComponent, int> MechanicalComponentManipulator { get; }
        IEntityManipulator<ComponentStatus, int> ComponentStatusManipulator { get; }
        /// <summary>
        /// untypedEntity is an object, so any component entity can be passed; statuses, mechanical
        /// components and component time profiles also have typed revert members.
        /// </summary>
        void RevertChanges(object untypedEntity);
        /// <summary>
        /// propertyDescriptor is a lambda selecting one property of Component, boxed to object so
        /// value-type properties also fit.
        /// </summary>
        ValidationResult<Component> ValidateComponentProperty(Component entity, Expression<Func<Component, object>> propertyDescriptor);
        ValidationResult<Component> ValidateComponent(Component entity);
        void UpdateComponent(Component entity);

        //----ComponentTimeProfiles
        IEntityManipulator<ComponentTimeProfile, int> ComponentTimeProfileManipulator { get; }
        /// <summary>
        /// asNoTracking defaults to false here and in the lockingplanId overload, while the
        /// WithDetails overload below takes no such flag.
        /// </summary>
        IEnumerable<ComponentTimeProfile> GetComponentTimeProfilesForCurrentLockingPlan(bool asNoTracking = false);
        IEnumerable<ComponentTimeProfile> GetComponentTimeProfilesForLockingPlan(int lockingplanId, bool asNoTracking = false);
        IEnumerable<ComponentTimeProfile> GetComponentTimeProfilesWithDetailsForLockingPlan(int lockingplanId);
        ComponentTimeProfile GetComponentTimeProfileIncludingDetails(int componentTimeProfileId);
        ComponentTimeProfile CreateNewComponentTimeProfile();
        void InsertOrUpdateComponentTimeProfile(ComponentTimeProfile componentTimeProfile);
        void DeleteComponentTimeProfile(ComponentTimeProfile componentTimeProfile);
        void RevertComponentTimeProfileChanges(ComponentTimeProfile componentTimeProfile);
        /// <summary>
        /// Returns a ValidationResult rather than a bool, the same result type as
        /// ValidateComponentTimeProfile.
        /// </summary>
        ValidationResult<ComponentTimeProfile> CanDeleteComponentTimeProfile(ComponentTimeProfile componentTimeProfile);
        ValidationResult<ComponentTimeProfile> ValidateComponentTimeProfile(ComponentTimeProfile componentTimeProfile);
        ValidationResult<ComponentTimeProfile> ValidateComponentTimeProfileProperty(ComponentTimeProfile componentTimeProfile, Expression<Func<ComponentTimeProfile, object>> propertyDescriptor);
        
        //----ComponentStatus
        ComponentStatus CreateNewComponentStatus();
        void InsertOrUpdateComponentStatus(ComponentStatus status);
        ValidationResult<ComponentStatus> ValidateComponentStatusProperty(ComponentStatus entity, Expression<Func<ComponentStatus, object>> propertyDescriptor);
        ValidationResult<ComponentStatus> ValidateComponentStatus(ComponentStatus entity);
        void RevertChangesOnComponentStatus(ComponentStatus status);
        IEnumerable<ComponentStatus> ComponentStatusGetAll();
        /// <summary>
        /// Only this lookup takes the refresh flag; the other id-to-name lookups below take no
        /// arguments.
        /// </summary>
        IDictionary<int, string> GetComponentStatusIdsAndNames(bool refresh = false);
        IDictionary<int, string> GetComponentFunctionalStatusIdsAndNames();
        /// <summary>
        /// This and GetBatteryOffStatusIdsAndNames return read-only dictionaries, while the other
        /// lookups return IDictionary, which exposes Add and Remove to callers.
        /// </summary>
        IReadOnlyDictionary<int, string> GetFreepassModeIdsAndNames();
        IDictionary<int, string> GetCylinderTypesIdsAndNames();
        IDictionary<int, string> GetCylinderModelsIdsAndNames();
        IDictionary<int, string> GetCylinderMountingTypesIdsAndNames();
        IDictionary<int, string> GetSoftwareConfigurationsIdsAndNames();
        IReadOnlyDictionary<int, string> GetBatteryOffStatusIdsAndNames();
        IDictionary<int, string> GetBatteryStatusIdsAndNames();
        IDictionary<int, string> GetValidationModeIdsAndNames();
        ValidationResult<ComponentStatus> CanDeleteComponentStatus(ComponentStatus entity);
        bool ComponentContainsStatus(ComponentStatus componentStatus);

        //----DoorGroup
        ValidationResult<DoorGroup> CanDeleteDoorGroup(DoorGroup doorGroup);
        void DeleteComponentStatus(int id);
        void DeleteDoorGroup(int doorGroupId);
        ValidationResult<DoorGroup> ValidateDoorGroupsProperty(DoorGroup entity, Expression<Func<DoorGroup, object>> propertyDescriptor);
        ValidationResult<DoorGroup> ValidateDoorGroup(DoorGroup entity);
        IEnumerable<DoorGroup> GetDoorGroupsInCurrentLockingPlan(bool asNoTracking = false);
        IEnumerable<DoorGroup> GetDoorGroupsWithElectronicComponentForCurrentLockingPlan(bool asNoTracking = false);
        IEnumerable<DoorGroup> GetDoorGroupsWithElectronicComponentForLockingPlan(int lockingplanId, bool asNoTracking = false);
        /// <summary>
        /// Takes the id of a hierarchy head rather than a locking plan id.
        /// </summary>
        IEnumerable<DoorGroup> GetRelativeDoorGroupsForHierarchy(int headHierarchyId, bool asNoTracking = false);
        /// <summary>
        /// Each tuple pairs an entry point with its map position. The two no-tracking flags are
        /// separate, so entry points and map positions can be read with different settings; both
        /// default to false.
        /// </summary>
        IEnumerable<Tuple<EntryPoint, EntryPointMapPosition>> GetRelativeEntryPointsWithMapPositionForHierarchy(int headHierarchyId, bool asNoTrackingEntryPoints = false, bool asNoTrackingMapPositions = false);
        IEnumerable<DoorGroup> GetDoorGroupsInCurrentLockingPlanForElectronicComponent(int electronicComponentId, bool asNoTracking = false);
        DoorGroup CreateNewDoorGroup();
        void InsertOrUpdateDoorGroup(DoorGroup doorGroup);
        IEnumerable<int> AvailableDoorGroupCodes(int[] includingCodes);
        DoorGroup GetDoorGroupFullDetails(int id);
        DoorGroup GetDoorGroup(int id);
        /// <summary>
        /// Both keys and values are int, as in GetElectronicComponentCylinderCodes, and the result
        /// is read-only.
        /// </summary>
        IReadOnlyDictionary<int, int> GetDoorGroupCodes();

        //------Lockingplanelement specific information 
        void InsertOrUpdate(ElectronicComponent component);
        ElectronicComponent FindElectronicComponentInCurrentLockingPlanByCylinderCode(int cylinderCode);
        IEnumerable<ElectronicComponent> GetAllElectronicComponentsInCurrentLockingPlan();
        IEnumerable<ElectronicComponent> GetAllElectronicComponentsWithDetailsForCurrentLockingPlan();
        IEnumerable<ElectronicComponent> GetAllElectronicComponentsWithDeniedMedia(int lockingPlanId);
        IEnumerable<ElectronicComponent> GetAllElectronicComponentsWithDeniedMediaInCurrentLockingPlan();
        EntryPoint GetEntryPointByElectronicComponentId(int id);
        IEnumerable<Tuple<ElectronicComponent, EntryPoint>> GetAllElectronicComponentsWithEntryPoints();
        /// <summary>
        /// Takes an int array of component ids; results pair components with entry points, like the
        /// other Tuple&lt;ElectronicComponent, EntryPoint&gt; members.
        /// </summary>
        IEnumerable<Tuple<ElectronicComponent, EntryPoint>> GetAllElectronicComponentsWithDeniedMediaWithEntryPointsByComponentsIds(int[] electronicComponentIds);
        /// <summary>
        /// timeProfileId is nullable, so null is an accepted argument here and in
        /// GetAllElectronicComponentsIdForTimeProfileForRevert, while
        /// GetAffectedElectronicComponentsIdForTimeProfile takes a plain int.
        /// </summary>
        IEnumerable<ElectronicComponent> GetAllElectronicComponentsForTimeProfile(int? timeProfileId);
        void LoadRelatedAccessProfileForMassEdit(ElectronicComponent ec);
        IEnumerable<int> GetAffectedElectronicComponentsIdForTimeProfile(int timeProfileId);
        IEnumerable<int> GetAllElectronicComponentsIdForTimeProfileForRevert(int? timeProfileId);
        void UpdateElectronicComponent(ElectronicComponent entity);
        ValidationResult<ElectronicComponent> ValidateElectronicComponentProperty(ElectronicComponent entity, Expression<Func<ElectronicComponent, object>> propertyDescriptor);
        ValidationResult<ElectronicComponent> ValidateElectronicComponent(ElectronicComponent entity);
        ElectronicComponent GetElectronicComponentIncludingDetails(int electronicComponentId);
        /// <summary>
        /// Takes a Philosophy value along with the id; the Full variant below takes the same pair.
        /// </summary>
        ElectronicComponent GetElectronicComponentForMutation(int electronicComponentId, Philosophy philosophy);
        /// <summary>
        /// Returns five values at once, read through Item1 to Item5: the component, two media
        /// collections of different types, the time zones and the calendar details.
        /// </summary>
        Tuple<ElectronicComponent,
            IEnumerable<ElectronicMediumBase>,
            IEnumerable<StandardUseElectronicMedium>,
            IEnumerable<TimeZone>,
            IEnumerable<CalendarDetail>>
            GetElectronicComponentForMutationFull(int electronicComponentId, Philosophy philosophy);
        ElectronicComponent GetElectronicComponent(int electronicComponentId);
        IReadOnlyDictionary<int, int> GetElectronicComponentCylinderCodes();
        Tuple<ElectronicComponent, EntryPoint> GetElectronicComponentWithEntryPoint(int id);
        /// <summary>
        /// These return List&lt;EntryPoint&gt; rather than IEnumerable, so callers can index into
        /// the result and change it.
        /// </summary>
        List<EntryPoint> GetEntryPointsByElectronicComponentIds(IEnumerable<int> electronicComponentIds);
        List<EntryPoint> GetEntryPointsByElectronicComponentIdsWithHierarchy(IEnumerable<int> electronicComponentIds);
        IEnumerable<Tuple<ElectronicComponent, EntryPoint>> GetElectronicComponentsWithDetailsInCurrentLockingPlanForDoorGroup(int doorGroupId, bool asNoTracking = false);
        IEnumerable<Tuple<ElectronicComponent, EntryPoint>> GetElectronicComponentsAndEntryPointsInCurrentLockingPlan();
        /// <summary>
        /// Returns a count rather than the components, with the summerTime flag passed into the
        /// query.
        /// </summary>
        int GetElectronicComponentsInCurrentLockingPlanForSummerTimeCount(bool summerTime);
        IEnumerable<ConceptPosition> GetConceptPositionsInCurrentLockingPlan(int lockingplanId);
        IEnumerable<MechanicalComponent> GetAllMechanicalComponentsForLockingPlan(int lockingplanId);
        IEnumerable<Tuple<MechanicalComponent, EntryPoint>> GetAllMechanicalComponentsWithEntryPoints();
        MechanicalComponent GetMechanicalComponentWithDetails(int id);
        Tuple<MechanicalComponent, EntryPoint> GetMechanicalComponentWithEntryPoint(int id);
        ValidationResult<MechanicalComponent> ValidateMechanicalComponentProperty(MechanicalComponent entity, Expression<Func<MechanicalComponent, object>> propertyDescriptor);
        ValidationResult<MechanicalComponent> ValidateMechanicalComponent(MechanicalComponent entity);
        IEnumerable<EntryPoint> GetAllEntryPointsNotAssignedToMechanicalComponent();
        IEnumerable<EntryPoint> GetAllEntryPointsNotAssignedToElectronicComponent();
        IEnumerable<EntryPoint> GetAllEntryPointsForElectronicComponentEdit(int electronicComponentId);
        IEnumerable<Tuple<ElectronicComponent, EntryPoint>> GetAllElectronicComponentsWithEntryPointsForComponentTimeProfile(int componentTimeProfileId);
        /// <summary>
        /// Calendars can be read here as well as through ICalendarManager; asNoTracking defaults to
        /// false.
        /// </summary>
        IEnumerable<Calendar> GetAllCalendarsForCurrentLockingPlan(bool asNoTracking = false);
        /// <summary>
        /// Black-list members return either ElectronicMediumBase entities or just int media codes
        /// for one component, and the white-list members below follow the same split.
        /// </summary>
        IEnumerable<ElectronicMediumBase> GetMediaBlackListForElectronicComponent(int componentId);
        IEnumerable<int> GetBlackListMediaCodesForElectronicComponent(int componentId);
        IEnumerable<ElectronicMediumBase> GetWhiteListedMedia(int electronicComponentId);
        IEnumerable<int> GetWhiteListedMediaCodesForElectronicComponent(int electronicComponentId);
        /// <summary>
        /// Each Medium comes paired with a bool flag in the tuple.
        /// </summary>
        IEnumerable<Tuple<Medium,bool>> GetAllowedMediaForMechanicalComponent(int mechanicalComponentId);
        void ReloadComponentTimeProfile(ComponentTimeProfile entity);
        void EndEdit(Component entity);
        ValidationResult<MechanicalComponent> CanDeleteMechanicalComponent(MechanicalComponent entity);
        void DeleteMechanicalComponent(int id);
        void RevertChangesOnMechanicalComponent(MechanicalComponent entity);
        MechanicalComponent CreateNewMechanicalComponent();
        void InsertOrUpdateMechanicalComponent(MechanicalComponent entity);
        void UpdateComponentOrderNumbers(List<Tuple<int, int>> changedOrderComponents);
    }
}
