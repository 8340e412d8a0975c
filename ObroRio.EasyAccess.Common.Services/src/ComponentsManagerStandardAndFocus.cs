/*
 * Reads electronic components, entry points and access profiles for the locking plan that the
 * current user manager reports, and removes a given medium from component-owned access profiles or
 * from components' denied-media lists. Every method asks UserManager for the locking plan id at
 * call time, so results always follow the user's current plan. The query methods pair each
 * component with its entry point, or with null when it has none. The two removal methods only
 * change the loaded entities and make no save call here.
 */
using System;
using System.Transactions;
using System.Data;
using System.Data.Entity;
using Autofac;
using GalleTec.Protocols.Utility;
using GalleTec.Utility.Core;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ObroRio.EasyAccess.Common.Core;
using ObroRio.EasyAccess.Data.DataLayer;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.DataLayer.Resolvers;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.ReadStore;
using ObroRio.EasyAccess.Common.Localization;
using ObroRio.EasyAccess.Common.Services.AccessRights;
using ObroRio.EasyAccess.Common.Services.Security;
using Utility.Logging;
using System.Collections;

namespace ObroRio.EasyAccess.Common.Services
{
	/// <summary>
	/// Components manager used for standard and focus use case
	/// </summary>
	public class ComponentsManagerStandardAndFocus : ComponentsManager, IComponentsManagerStandardAndFocus
	{
		public ComponentsManagerStandardAndFocus(IRepositoryFactory repositoryFactory, ICurrentUserManager userManager, IAccessRightsManager accessRightsManager, ILoggingManager loggingManager, ILogger logger)
			: base(repositoryFactory, userManager, accessRightsManager, loggingManager, logger) { }

		/// <summary>
		/// Returns one tuple per component id, built in a dictionary in two passes. Example:
		/// components 1, 2 and 3, with entry points for 1 and 3, give (1, ep), (3, ep) and (2,
		/// null).
		/// </summary>
		public IEnumerable<Tuple<ElectronicComponent, EntryPoint>> GetAllElectronicComponentsWithEntryPointsForCurrentLockingPlan()
		{
			var returnDictionary = new Dictionary<int, Tuple<ElectronicComponent, EntryPoint>>();

			// Get the entry points for the current Locking plan... Index on the EC, which is going to uniquely identify them...
			var ecsWithEntryPoints = this.EntryPointRepository.AllForLockingplanIncluding(this.UserManager.GetCurrentLockingplanId(), e => e.ElectronicComponent.DeniedMedia, e => e.Hierarchy.Parent.Parent.Parent)
										.Where(ep => ep.ElectronicComponent != null);
			// The query is materialised here, but addedItemsId below uses the deferred query. That
			// query is composed into the component query rather than reading this list.
			foreach (var ep in ecsWithEntryPoints.ToList())
			{
				// The filter above guarantees a linked component. If two entry points share a
				// component id, the later one overwrites the earlier one.
				returnDictionary[ep.ElectronicComponentId.Value] = Tuple.Create(ep.ElectronicComponent, ep);
			}

			// Now add each of the ECs to the return list, which have an empty entry point... Empty on purpose so we know they're not in the DB...
			var addedItemsId = ecsWithEntryPoints.Select(ep => ep.ElectronicComponentId);
			// Only components whose id is not referenced by any entry point reach this list, so
			// the second pass never replaces a pair from the first.
			var componentsWithoutEntryPoints = this.ComponentsRepository
												.AllElectronicComponentForLockingPlanIncluding(this.UserManager.GetCurrentLockingplanId(), e => e.DeniedMedia)
												.Where(ec => !addedItemsId.Contains(ec.Id))
												.ToList();
			foreach (var emptyEc in componentsWithoutEntryPoints)
			{
				// A null entry point marks a component that has no entry point stored.
				returnDictionary[emptyEc.Id] = Tuple.Create(emptyEc, (EntryPoint)null);
			}
			return returnDictionary.Values.ToList();
		}

		/// <summary>
		/// Single throws when no component-owned profile allows the component, or when more than
		/// one does.
		/// </summary>
		public AccessProfile GetAccessProfileAssociatedWithElectronicComponent(int componentId)
		{
			return this.AccessProfileRepository.AllForLockingplanIncluding(this.UserManager.GetCurrentLockingplanId(), ap => ap.AssignedMedia)
				.Single(ap => ap.OwnerTypeId == AccessProfileOwnerType.Component && ap.AllowedComponents.Any(ec => ec.Id == componentId));
		}

		public IEnumerable<ElectronicComponent> GetComponentsWithBlacklistedMedium(int mediumId)
		{
			return this.ComponentsRepository.AllElectronicComponentForLockingPlanIncludingDeniedMedia(this.UserManager.GetCurrentLockingplanId())
				.Where(ec => ec.DeniedMedia.Any(em => em.Id == mediumId)).ToList();
		}

		/// <summary>
		/// Only profiles owned by a component count. Profiles of other owner types that hold the
		/// medium are not returned.
		/// </summary>
		public IEnumerable<AccessProfile> GetComponentAccessProfilesWithAssignedMedium(int mediumId)
		{
			return this.AccessProfileRepository.AllForLockingplan(this.UserManager.GetCurrentLockingplanId()).Include(ap => ap.AssignedMedia)
				.Where(ap => ap.OwnerTypeId == AccessProfileOwnerType.Component && ap.AssignedMedia.Any(em => em.Id == mediumId)).ToList();
		}

		/// <summary>
		/// This is a left outer join. A component with no entry point appears once with null, and a
		/// component with several entry points appears once per entry point, unlike the
		/// dictionary-based method above.
		/// </summary>
		public IEnumerable<Tuple<ElectronicComponent, EntryPoint>> GetAllElectronicComponentsWithAccessProfilesAndEntryPointsForCurrentLockingPlan()
		{
			var lockingPlanId = this.UserManager.GetCurrentLockingplanId();
			// First get all of the components...
			var components = this.ComponentsRepository.AllElectronicComponentForLockingPlanIncluding(lockingPlanId)
				.Select(elc => elc).ToArray();
			// Get the EPs for the current Locking Plan...
			var entryPoints = this.EntryPointRepository.AllForLockingplanIncluding(lockingPlanId, ep => ep.ElectronicComponent, ep => ep.Hierarchy.Parent.Parent.Parent)
				.Select(ep => ep).ToArray();
			// Get the ACs for the current Locking Plan...
			var accessProfiles = this.AccessProfileRepository.AllForLockingplanIncluding(lockingPlanId, ap => ap.AssignedMedia, ap => ap.AllowedComponents)
				.Select(ap => ap).ToArray();

			// The id is cast to int? so it can be matched against the nullable
			// ElectronicComponentId.
			var ecsWithEntryPoints = from ec in components
									 join ep in entryPoints on (int?)ec.Id equals ep.ElectronicComponentId into epGroup
									 from item in epGroup.DefaultIfEmpty()
									 select new Tuple<ElectronicComponent, EntryPoint>(ec, item);

			return ecsWithEntryPoints.ToList();
		}
		public IEnumerable<ElectronicComponent> GetAllElectronicComponentForLockingPlanIncludingAllowedMedia()
		{
			return this.ComponentsRepository.AllElectronicComponentForLockingPlanIncludingAllowedMedia(this.UserManager.GetCurrentLockingplanId());
		}

		/// <summary>
		/// Both lists are loaded into memory before pairing. Each component scans the entry point
		/// list, and a component with several entry points yields several tuples.
		/// </summary>
		public IEnumerable<Tuple<ElectronicComponent, EntryPoint>> GetAllElectronicComponentsForMediumMassEdit()
		{
			var lockingPlanId = this.UserManager.GetCurrentLockingplanId();
			//First get entry points
			var eps = this.EntryPointRepository.AllForLockingplanIncluding(lockingPlanId, ep => ep.Hierarchy.Parent.Parent.Parent).Where(e => e.ElectronicComponentId != null).ToList();
			return (from c in this.ElectronicComponentRepository.AllForLockingplanIncluding(lockingPlanId).ToList()
					from p in eps.Where(e => e.ElectronicComponentId == c.Id).DefaultIfEmpty()
					select new { c, p }).Where(a => a.c.SwConfigId != 2 && a.c.SwConfigId != 3).Select(a => new Tuple<ElectronicComponent, EntryPoint>(a.c, a.p)).ToList();
		}

		/// <summary>
		/// All electronic components have medium with Id MediumId as AllowedMedium in its AccessProfile.AssignedMedia list
		/// we will need to remove that MediumId from those lists
		/// </summary>
		/// <param name="medium"></param>
		public void RemoveComponentsFromMediumAccessProfileAssignedComponents(StandardUseElectronicMedium medium)
		{
			// Single throws if a component has no component-owned allowed profile, or more than
			// one. If the medium is not assigned, Remove leaves the collection unchanged.
			foreach (var component in this.GetAllElectronicComponentForLockingPlanIncludingAllowedMedia())
			{
				component.AllowedAccessProfiles.Single(ap => ap.OwnerTypeId == AccessProfileOwnerType.Component).AssignedMedia.Remove(medium);
			}
		}

		/// <summary>
		/// Method that removes medium from ElectronicComponent's DeniedMedia collection
		/// </summary>
		/// <param name="medium"></param>
		public void RemoveMediumFromComponentsDeniedMedia(ElectronicMediumBase medium)
		{
			// Every component in the plan is visited, including those that do not deny this
			// medium. For those, Remove leaves the collection as it is.
			foreach (var component in this.ComponentsRepository.AllElectronicComponentForLockingPlanIncludingDeniedMedia(this.UserManager.GetCurrentLockingplanId()))
			{
				component.DeniedMedia.Remove(medium);
			}
		}
	}
}
