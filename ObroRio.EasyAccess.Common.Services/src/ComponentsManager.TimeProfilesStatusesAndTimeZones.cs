/*
 * Manages component time profiles, component statuses, time zones and the electronic components of
 * a locking plan, mostly by passing calls through to the matching repository fields. The current
 * locking plan id and philosophy come from UserManager at the moment of each call. A new time
 * profile is built from the three private-or-public time zone factories in a fixed order. Status
 * id-to-name pairs are cached in preloadedComponentStatuses until a caller asks for a refresh,
 * while the other id-to-name lookups are rebuilt from ElectronicComponentResource on every call.
 */
using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.TimeProfiles;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using ObroRio.EasyAccess.Data.Model.TimeProfiles.StandardAndFocus;
using ComponentTimeProfile = ObroRio.EasyAccess.Data.Model.TimeProfiles.ComponentTimeProfile;
using TimeZone = ObroRio.EasyAccess.Data.Model.TimeProfiles.TimeZone;
using ComponentStatusEnum = ObroRio.EasyAccess.Common.Localization.Model.ComponentStatus.EnumNames;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using System;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Data.Model;
using Utility.Logging;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Components;
using ObroRio.EasyAccess.Common.Core;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Localization;
using ObroRio.EasyAccess.Common.Services.Resources;

namespace ObroRio.EasyAccess.Common.Services
{
	public partial class ComponentsManager : IComponentsManager, ITimeProfileManager, ITimeZoneManager
	{
		/// <summary>
		/// Builds an unsaved time profile whose concrete type depends on the current philosophy:
		/// Standard and Focus share one type, FocusPro has its own, and any other value throws
		/// NotImplementedException.
		/// </summary>
		public ComponentTimeProfile CreateNewComponentTimeProfile()
		{
			ComponentTimeProfile newComponentTimeProfile;
			var philosophy = UserManager.GetCurrentLockingPlanPhilosophy();
			switch (philosophy)
			{
				case Philosophy.Standard:
				case Philosophy.Focus:
					newComponentTimeProfile = this.componentTimeProfileRepository.CreateNew<StandardAndFocusComponentTimeProfile>();
					break;
				case Philosophy.FocusPro:
					newComponentTimeProfile = this.componentTimeProfileRepository.CreateNew<FocusProComponentTimeProfile>();
					break;
				default:
					throw new System.NotImplementedException();
			}

			// The profile is tied to the current locking plan before its time zones are attached.
			newComponentTimeProfile.LockingplanId = UserManager.GetCurrentLockingplanId();
			var toBeDefinedTimeZone = this.CreateNewToBeDefinedTimeZone();
			var activeTimeZone = this.CreateNewTimeZone();
			// The zone from CreateNewToBeDefinedTimeZone is always first and the zone from
			// CreateNewTimeZone second.
			newComponentTimeProfile.TimeZones = new System.Collections.ObjectModel.Collection<TimeZone> { toBeDefinedTimeZone, activeTimeZone };

			// Pads the collection up to the profile type's TimeZonesCountMax with inactive zones;
			// for example, a maximum of 8 adds six, while a maximum of 2 or less adds none and
			// leaves the two starting zones.
			while (newComponentTimeProfile.TimeZones.Count < newComponentTimeProfile.TimeZonesCountMax)
			{
				newComponentTimeProfile.TimeZones.Add(this.CreateNewInactiveTimeZone());
			}

			// Time zone index
			for (var index = 0; index < newComponentTimeProfile.TimeZones.Count; index++)
			{
				var tz = newComponentTimeProfile.TimeZones.ElementAt(index);
				// Only the second zone, activeTimeZone, is marked active for every day in
				// TimeZoneHelper.Days; every other zone is set inactive for each day.
				var active = tz == activeTimeZone;
				foreach (var day in TimeZoneHelper.Days)
				{
					TimeZoneHelper.SetActive(tz, day, active);
				}
			}

			return newComponentTimeProfile;
		}

		public void InsertOrUpdateComponentTimeProfile(ComponentTimeProfile componentTimeProfile)
		{
			this.componentTimeProfileRepository.InsertOrUpdate(componentTimeProfile);
		}

		/// <summary>
		/// Reverts each time zone first and the profile itself last; a profile with null TimeZones
		/// skips the zone step.
		/// </summary>
		public void RevertComponentTimeProfileChanges(ComponentTimeProfile componentTimeProfile)
		{
			if (componentTimeProfile.TimeZones != null)
			{
				// Loops over an array copy, so the loop does not depend on the collection staying
				// unchanged while each zone is reverted.
				foreach (var tz in componentTimeProfile.TimeZones.ToArray())
				{
					this.RevertTimeZoneChanges(tz);
				}
			}

			this.componentTimeProfileRepository.RevertChanges(componentTimeProfile);
		}

		public void DeleteComponentTimeProfile(ComponentTimeProfile componentTimeProfile)
		{
			// Only the Id is handed to the repository, so the passed object only needs a correct
			// Id.
			this.componentTimeProfileRepository.Delete(componentTimeProfile.Id);
		}

		public ValidationResult<ComponentTimeProfile> CanDeleteComponentTimeProfile(ComponentTimeProfile componentTimeProfile)
		{
			return this.componentTimeProfileRepository.CanDelete(componentTimeProfile);
		}

		public ValidationResult<ComponentTimeProfile> ValidateComponentTimeProfile(ComponentTimeProfile componentTimeProfile)
		{
			return this.componentTimeProfileRepository.Validate(componentTimeProfile);
		}

		public ValidationResult<ComponentTimeProfile> ValidateComponentTimeProfileProperty(ComponentTimeProfile componentTimeProfile, Expression<Func<ComponentTimeProfile, object>> propertyDescriptor)
		{
			return this.componentTimeProfileRepository.ValidateProperty(componentTimeProfile, propertyDescriptor);
		}

		public ComponentStatus CreateNewComponentStatus()
		{
			return this.componentStatusRepository.CreateNew();
		}

		public void InsertOrUpdateComponentStatus(ComponentStatus status)
		{
			this.componentStatusRepository.InsertOrUpdate(status);
		}

		public ValidationResult<ComponentStatus> ValidateComponentStatusProperty(ComponentStatus entity, Expression<Func<ComponentStatus, object>> propertyDescriptor)
		{
			return this.componentStatusRepository.ValidateProperty(entity, propertyDescriptor);
		}

		public ValidationResult<ComponentStatus> ValidateComponentStatus(ComponentStatus entity)
		{
			return this.componentStatusRepository.Validate(entity);
		}

		public void RevertChangesOnComponentStatus(ComponentStatus entity)
		{
			this.componentStatusRepository.RevertChanges(entity);
		}

		/// <summary>
		/// Returns imported statuses first and the rest after them, using two separate repository
		/// queries, each including ComponentsWithStatus.
		/// </summary>
		public IEnumerable<ComponentStatus> ComponentStatusGetAll()
		{
			try
			{
				// Maps ImportKey values 1 to 4 to localized default names.
				var defaultStatusNames = new Dictionary<int, string>
				{
					{ 1, ComponentStatusEnum.Delivered },
					{ 2, ComponentStatusEnum.Installed },
					{ 3, ComponentStatusEnum.Planned },
					{ 4, ComponentStatusEnum.Destroyed },
				};
				// Statuses with an ImportKey are replaced by new ComponentStatus instances
				// carrying the localized name and default description, so callers do not get the
				// same objects the repository returned.
				var componentStatuses = this.componentStatusRepository
					.AllIncluding(componentStatuse => componentStatuse.ComponentsWithStatus)
					.Where(s => s.ImportKey != null)
					.ToList()
					.Select(s => new ComponentStatus
				{
					Id = s.Id,
					Name = defaultStatusNames[s.ImportKey.Value],
					Description = ComponentStatusEnum.DefaultDescription,
					ImportKey = s.ImportKey,
					ComponentsWithStatus = s.ComponentsWithStatus,
				});

				// Statuses without an ImportKey are returned as loaded, keeping their stored
				// names.
				var otherComponentStatuses = this.componentStatusRepository
					.AllIncluding(componentStatuse => componentStatuse.ComponentsWithStatus)
					.Where(s => s.ImportKey == null)
					.ToList();

				return componentStatuses.Concat(otherComponentStatuses);
			}
			catch (System.Exception e)
			{
				// A failure while loading is logged and an empty list is returned instead of
				// rethrowing.
				this.logger.Error($"{this}: ComponentStatusGetAll failed. {e}");
				return new System.Collections.Generic.List<ComponentStatus>();
			}
		}

		/// <summary>
		/// Passing refresh as true clears the cache so the next line reloads it from
		/// ComponentStatusGetAll.
		/// </summary>
		public IDictionary<int, string> GetComponentStatusIdsAndNames(bool refresh = false)
		{
			if (refresh)
			{
				this.preloadedComponentStatuses = null;
			}

			// Loads and caches on the first call or after a refresh; later calls return the same
			// dictionary. If loading yielded an empty list, the empty dictionary stays cached
			// until a refresh, and ToDictionary throws if two statuses share an Id.
			return this.preloadedComponentStatuses ?? (this.preloadedComponentStatuses = this.ComponentStatusGetAll().ToDictionary(s => s.Id, s => s.Name));
		}

		/// <summary>
		/// Built anew from the resource on every call; nothing is cached here.
		/// </summary>
		public IDictionary<int, string> GetCylinderTypesIdsAndNames()
		{
			return ElectronicComponentResource.ToDict(ElectronicComponentResource.GetCylinderTypes());
		}

		public IDictionary<int, string> GetCylinderModelsIdsAndNames()
		{
			return ElectronicComponentResource.ToDict(ElectronicComponentResource.GetCylinderModels());
		}

		public IDictionary<int, string> GetCylinderMountingTypesIdsAndNames()
		{
			return ElectronicComponentResource.ToDict(ElectronicComponentResource.GetCylinderMountingTypes());
		}

		public IDictionary<int, string> GetSoftwareConfigurationsIdsAndNames()
		{
			return ElectronicComponentResource.ToDict(ElectronicComponentResource.GetSoftwareConfigurations());
		}

		/// <summary>
		/// Returns the resource's read-only dictionary directly, without the ToDict conversion used
		/// by the neighbouring lookups.
		/// </summary>
		public IReadOnlyDictionary<int, string> GetFreepassModeIdsAndNames()
		{
			return ElectronicComponentResource.GetFreepassModes();
		}


		public IReadOnlyDictionary<int, string> GetBatteryOffStatusIdsAndNames()
		{
			return ElectronicComponentResource.GetBatteryOffStatus();
		}

		public IDictionary<int, string> GetComponentFunctionalStatusIdsAndNames()
		{
			return ElectronicComponentResource.ToDict(ElectronicComponentResource.GetComponentFunctionalStatus());
		}

		public IDictionary<int, string> GetBatteryStatusIdsAndNames()
		{
			return ElectronicComponentResource.ToDict(ElectronicComponentResource.GetBatteryStatus());
		}

		public IDictionary<int, string> GetValidationModeIdsAndNames()
		{
			return ElectronicComponentResource.ToDict(ElectronicComponentResource.GetValidationModes());
		}

		public ValidationResult<ComponentStatus> CanDeleteComponentStatus(ComponentStatus entity)
		{
			return this.componentStatusRepository.CanDelete(entity);
		}

		/// <summary>
		/// True only when ComponentsWithStatus is loaded (not null) and holds at least one
		/// component; an unloaded collection also gives false.
		/// </summary>
		public bool ComponentContainsStatus(ComponentStatus componentStatus)
		{
			return componentStatus.ComponentsWithStatus != null && componentStatus.ComponentsWithStatus.Count > 0;
		}

		public ValidationResult<DoorGroup> CanDeleteDoorGroup(DoorGroup doorGroup)
		{
			return doorGroupRepository.CanDelete(doorGroup);
		}

		public void DeleteComponentStatus(int id)
		{
			this.componentStatusRepository.Delete(id);
		}

		/// <summary>
		/// Starts every new zone with three empty TimeRange objects and TimeZoneStateId 3;
		/// CreateNewComponentTimeProfile uses such a zone as its active one.
		/// </summary>
		public TimeZone CreateNewTimeZone()
		{
			var timeZone = this.timeZoneRepository.CreateNew();
			timeZone.Time1 = new TimeRange();
			timeZone.Time2 = new TimeRange();
			timeZone.Time3 = new TimeRange();
			timeZone.TimeZoneStateId = 3;
			return timeZone;
		}

		/// <summary>
		/// Same as a new zone, but the first range ends at TimeRange.MaximumTime and the state id
		/// is 2.
		/// </summary>
		private TimeZone CreateNewToBeDefinedTimeZone()
		{
			var newTimeZone = this.CreateNewTimeZone();
			newTimeZone.Time1.EndTime = TimeRange.MaximumTime;
			newTimeZone.TimeZoneStateId = 2;
			return newTimeZone;
		}

		/// <summary>
		/// Same as a new zone, but with state id 1; used to fill a profile up to its maximum zone
		/// count.
		/// </summary>
		private TimeZone CreateNewInactiveTimeZone()
		{
			var newTimeZone = this.CreateNewTimeZone();
			newTimeZone.TimeZoneStateId = 1;
			return newTimeZone;
		}

		public void DeleteTimeZone(TimeZone timeZone)
		{
			this.timeZoneRepository.Delete(timeZone.Id);
		}

		public void DeleteDoorGroup(int doorGroupId)
		{
			this.doorGroupRepository.Delete(doorGroupId);
		}

		public void RevertTimeZoneChanges(TimeZone timeZone)
		{
			this.timeZoneRepository.RevertChanges(timeZone);
		}

		public ValidationResult<TimeZone> CanDeleteTimeZone(TimeZone timeZone)
		{
			return this.timeZoneRepository.CanDelete(timeZone);
		}

		public IEntityManipulator<TimeZone, int> TimeZoneManipulator { get; private set; }

		/// <summary>
		/// The list is rebuilt from the resource on each call.
		/// </summary>
		public IDictionary<int, string> GetTimeZoneStateIdsAndNames(bool refresh = false)
		{
			return ElectronicComponentResource.ToDict(ElectronicComponentResource.GetTimeZoneStates());
		}

		public ValidationResult<TimeZone> ValidateTimeZone(TimeZone timeZone)
		{
			return this.timeZoneRepository.Validate(timeZone);
		}

		public ValidationResult<TimeZone> ValidateTimeProfileProperty(TimeZone timeZone, Expression<Func<TimeZone, object>> propertyDescriptor)
		{
			return this.timeZoneRepository.ValidateProperty(timeZone, propertyDescriptor);
		}

		public void InsertOrUpdate(ElectronicComponent component)
		{
			this.ElectronicComponentRepository.InsertOrUpdate(component);
		}

		/// <summary>
		/// Returns null when no electronic component in the current locking plan has this cylinder
		/// code, and the first match when several do.
		/// </summary>
		public ElectronicComponent FindElectronicComponentInCurrentLockingPlanByCylinderCode(int cylinderCode)
		{
			var lockingPlanId = UserManager.GetCurrentLockingplanId();
			return this.ComponentsRepository
				.AllElectronicComponentForLockingPlanIncluding(lockingPlanId)
				.FirstOrDefault(ec => ec.CylinderCode == cylinderCode);
		}

		public IEnumerable<ElectronicComponent> GetAllElectronicComponentsInCurrentLockingPlan()
		{
			var lockingPlanId = UserManager.GetCurrentLockingplanId();
			// ToList runs the query at once, so the caller gets a materialized list rather than a
			// deferred query.
			return this.ComponentsRepository
				.AllElectronicComponentForLockingPlanIncluding(lockingPlanId).ToList();
		}

		/// <summary>
		/// Runs three queries on the current locking plan; the lists from the first two, including
		/// DoorGroups and DeniedMedia, are discarded, and only the third list, whose query includes
		/// TimeProfile and Calendar, is returned.
		/// </summary>
		public IEnumerable<ElectronicComponent> GetAllElectronicComponentsWithDetailsForCurrentLockingPlan()
		{
			// Each of the three queries reads the current locking plan id again from UserManager.
			this.ComponentsRepository
				.AllElectronicComponentForLockingPlanIncluding(
					UserManager.GetCurrentLockingplanId(),
					ec => ec.DoorGroups).ToList();

			this.ComponentsRepository
				.AllElectronicComponentForLockingPlanIncluding(
					UserManager.GetCurrentLockingplanId(),
					ec => ec.DeniedMedia).ToList();

			return this.ComponentsRepository
				.AllElectronicComponentForLockingPlanIncluding(
					UserManager.GetCurrentLockingplanId(),
					ec => ec.TimeProfile,
					ec => ec.Calendar).ToList();
		}

		/// <summary>
		/// Takes the locking plan id from the caller instead of the current user's plan.
		/// </summary>
		public IEnumerable<ElectronicComponent> GetAllElectronicComponentsWithDeniedMedia(int lockingPlanId)
		{
			return this.ComponentsRepository.AllElectronicComponentForLockingPlanIncluding(lockingPlanId, ec => ec.DeniedMedia).ToList();
		}

		/// <summary>
		/// Same query as GetAllElectronicComponentsWithDeniedMedia, scoped to the current locking
		/// plan.
		/// </summary>
		public IEnumerable<ElectronicComponent> GetAllElectronicComponentsWithDeniedMediaInCurrentLockingPlan()
		{
			return this.GetAllElectronicComponentsWithDeniedMedia(UserManager.GetCurrentLockingplanId());
		}
	}
}
