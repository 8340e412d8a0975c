/*
 * Works out which media may open which electronic components in one locking plan, based on access
 * profiles, door groups and deny lists. The LINQ query methods apply one rule over the
 * repositories: a profile grants a component through its door groups unless that profile denies
 * it, or directly through its allowed components. DoCompileAccessInfo loads media and components
 * up front. It then fills a medium-by-component matrix by checking each pair in memory through
 * GetAccessInfo and CheckAccessProfile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.DataLayer.Resolvers;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Common.Services.AccessRights
{
	class FocusProAccessRightsProvider : AccessRightsProviderBase
	{
		public FocusProAccessRightsProvider(int lockingPlanId,IRepositoryFactory repositoryFactory, ICurrentUserManager currentUserManager)
			: base(lockingPlanId, repositoryFactory, currentUserManager)
		{
			
		}

	    /// <summary>
	    /// Filtering the plan's profiles by id means an id from another plan gives an empty list.
	    /// </summary>
	    public override IEnumerable<int> GetAllowedDoorGroupIdsForAccessProfile(int accessProfileId)
	    {
		    return AccessProfileRepository.AllForLockingplan(LockingPlanId)
			    .Where(ap => ap.Id == accessProfileId).SelectMany(ap => ap.AllowedDoorGroups.Select(dg => dg.Id)).ToList();
	    }

	    /// <summary>
	    /// Because &amp;&amp; binds tighter than ||, a directly allowed component grants access
	    /// even when the same profile also denies it.
	    /// </summary>
	    public override IEnumerable<AccessProfile> GetAllowedAccessProfilesForElectronicComponent(int componentId)
	    {
		    return AccessProfileRepository.GetAllForLockingPlan(LockingPlanId)
			    .Where(
				    ap =>
					    ap.AllowedDoorGroups.Any(dg => dg.ElectronicComponents.Any(ec => ec.Id == componentId))
					    && ap.DeniedComponents.All(dc => dc.Id != componentId)
					    || ap.AllowedComponents.Any(ec => ec.Id == componentId)).ToList();
	    }

	    protected override LockingPlanAccessInfo DoCompileAccessInfo()
	    {
		    // All navigation properties are included here, so the per-pair checks below do not
		    // trigger further loads. OfType then keeps only FocusPlusElectronicMedium instances.
		    var standardUseElectronicMedia = MediaRepository.AllForLockingplanIncluding(LockingPlanId,
			    m => m.Article, m => m.Designation, m => m.Person,
			    m => (m as StandardUseElectronicMedium).AccessProfiles,
			    m => (m as StandardUseElectronicMedium).AccessProfiles.Select(ap => ap.AllowedComponents),
			    m => (m as StandardUseElectronicMedium).AccessProfiles.Select(ap => ap.AllowedDoorGroups),
			    m => (m as StandardUseElectronicMedium).AccessProfiles.Select(ap => ap.DeniedComponents),
			    m => (m as StandardUseElectronicMedium).AccessProfiles.Select(ap => ap.MediumTimeProfile.TimeZones),
			    m => (m as StandardUseElectronicMedium).ElectronicComponentsWhichMediumIsDenied
			    )
				.OfType<FocusPlusElectronicMedium>()
			    .ToList();

		    var electronicComponents = ComponentsRepository.AllElectronicComponentForLockingPlanIncluding(LockingPlanId
			    , c => c.Calendar.Details, c => c.DoorGroups).ToList();

		    // There is one row per medium, and each row has one entry per component in the order
		    // of electronicComponents.
		    var mediaInfo = new MediumAccessInfo[standardUseElectronicMedia.Count];

		    var idx = 0;
		    foreach (var medium in standardUseElectronicMedia)
		    {
				// A fresh array is needed for each medium, because every MediumAccessInfo keeps
				// its own row.
				var componentsInfo = new ComponentAccessInfo[electronicComponents.Count];

			    var idx2 = 0;
			    foreach (var electronicComponent in electronicComponents)
			    {
				    var accessInfo = GetAccessInfo(medium, electronicComponent);

				    componentsInfo[idx2++] = new ComponentAccessInfo(electronicComponent, accessInfo, GetEntryPoint(electronicComponent));
			    }

				mediaInfo[idx++] = new MediumAccessInfo(medium, componentsInfo);
		    }

		    return CreateLockingPlanAccessInfo(electronicComponents, mediaInfo);
	    }

	    /// <summary>
	    /// Before any profile is checked, this drops media that are on the medium-level deny list
	    /// for the component.
	    /// </summary>
	    protected override IQueryable<StandardUseElectronicMedium> QueryAllowedMediaForComponent(int componentId)
	    {
		    return
			    MediaRepository.GetAllElectronicForLockingPlan(LockingPlanId)
				    .Where(em => em.ElectronicComponentsWhichMediumIsDenied.All(c => c.Id != componentId))
				    .Where(
					    em =>
						    em.AccessProfiles.Any(
							    ap =>
								    (
									    ap.AllowedDoorGroups.Any(
										    dg => dg.ElectronicComponents.Any(ec => ec.Id == componentId))
									    && ap.DeniedComponents.All(dc => dc.Id != componentId))
								    || ap.AllowedComponents.Any(ec => ec.Id == componentId)));
	    }

	    protected override IList<ElectronicComponent> GetAllowedElectronicComponents(int mediumId)
	    {
		    var accessProfiles = AccessProfileRepository.AllForLockingplanIncluding(LockingPlanId)
			    .Where(ap => ap.AssignedMedia.Any(m => m.Id == mediumId));

		    var tuples = accessProfiles.Select(ap => new
				{
					AllowedComponents = ap.AllowedComponents.Select(c => c.Id),
					AllowedDoorGroupComponents = ap.AllowedDoorGroups.SelectMany(dg => dg.ElectronicComponents.Select(c => c.Id)),
					DeniedComponents = ap.DeniedComponents.Select(c => c.Id)
				}).ToList();

		    // The set is built per profile: door-group components minus that profile's denied
		    // ones, plus its allowed ones. For example, door groups {1,2,3}, denied {2} and
		    // allowed {2} give {1,3,2}. A denial in one profile does not cancel another profile's
		    // grant, and the HashSet merges duplicates.
		    var componentIds = new HashSet<int>(tuples.SelectMany(ap => ap.AllowedDoorGroupComponents.Except(ap.DeniedComponents).Concat(ap.AllowedComponents)));

		    // Components whose own DeniedMedia list contains the medium are still excluded.
		    return ComponentsRepository.AllElectronicComponentsIncluding(LockingPlanId)
			    .Where(c => componentIds.Contains(c.Id) && c.DeniedMedia.All(m => m.Id != mediumId)).ToList();
	    }

	    /// <summary>
	    /// The checks run in a fixed order: a killed medium is Denied, then physical
	    /// incompatibility gives NoAccess, then a medium-level denial gives Denied. After that, the
	    /// first profile granting unrestricted access returns Allowed at once. Time-restricted
	    /// grants are collected, and if there are none the result is NoAccess.
	    /// </summary>
	    private AccessInfo GetAccessInfo(FocusPlusElectronicMedium medium, ElectronicComponent component)
	    {
		    if (medium.IsKilled)
			    return AccessInfo.Denied;			    

		    if (!IsPhysicallyCompatible(medium, component))
			    return AccessInfo.NoAccess;			    

		    if (medium.ElectronicComponentsWhichMediumIsDenied.Any(c => c.Id == component.Id))
			    return AccessInfo.Denied;
			    
		    var restrictions = new List<AccessTimeRestriction>();

		    foreach (var accessProfile in medium.AccessProfiles)
		    {
			    // A null result means this profile did not settle the outcome, so the loop moves
			    // on to the next profile.
			    var result = CheckAccessProfile(accessProfile, component, restrictions);
			    if (result != null)
				    return result;
		    }

		    return restrictions.Count > 0
			    ? new AccessInfo(restrictions)
			    : AccessInfo.NoAccess;
	    }

	    private AccessInfo CheckAccessProfile(AccessProfile accessProfile, ElectronicComponent component, List<AccessTimeRestriction> restrictions)
	    {
		    // Within one profile, a denied component blocks that profile's door groups, but an
		    // explicit entry in its allowed list still grants access.
		    var isAllowedComponent = accessProfile.AllowedComponents.Any(c => c.Id == component.Id);
		    if (accessProfile.DeniedComponents.Any(c => c.Id == component.Id) && !isAllowedComponent)
			    return null;
		    // Door groups are matched through the component's own DoorGroups by id, not through
		    // each group's ElectronicComponents list as the queries do.
		    if (isAllowedComponent 
				|| accessProfile.AllowedDoorGroups.Any(dg => component.DoorGroups.Any(g => g.Id == dg.Id)))
		    {
			    var restriction = AccessTimeRestriction.For(accessProfile.StartDate, accessProfile.EndDate,
				    accessProfile.MediumTimeProfile);

			    // When For returns no restriction, the grant is treated as unrestricted, which
			    // ends the search over the remaining profiles.
			    if (restriction == null)
				    return AccessInfo.Allowed;
			    restrictions.Add(restriction);
		    }
		    return null;
	    }
	}
}
