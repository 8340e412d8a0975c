/*
 * Reads media, access profiles, electronic components and entry points for the current user's
 * locking plan, using the repositories and user manager from the base class. Most methods ask the
 * user manager for the current locking plan id and then filter the repository results. The two
 * component queries pair each component a medium may use with its entry point, or with null if it
 * has none. The first works through the medium's own access profiles. The second works through
 * component-owned profiles that list the medium.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Common.Services.AccessRights;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.DataLayer.Resolvers;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.ReadStore;

namespace ObroRio.EasyAccess.Common.Services.Media {
  public class MediaManagerStandardAndFocus : MediaManager, IMediaManagerStandardAndFocus {
    public MediaManagerStandardAndFocus(IRepositoryFactory repositoryFactory, ICurrentUserManager userManager, IAccessRightsManager accessRightsManager, ILoggingManager loggingManager)
      : base(repositoryFactory, userManager, accessRightsManager, loggingManager) { }

    public IEnumerable<ObroRio.EasyAccess.Data.Model.Media.Medium> GetAllStandardUseElectronicNonServiceMediaFullDetailsForLockingPlan(int lockingplanId) {
      // Drops media whose article has any service function and materializes the rest.
      return MediaRepository.GetAllElectronicForLockingPlanWithDetails(lockingplanId).Where(m => m.Article.ServiceFunctionId == ServiceFunction.None).ToList();
    }

    public AccessProfile GetMediumAccessProfileWithStandardAndFocusDetails(int? mediumId, bool asNoTracking = false) {
      // Single throws if the medium has no medium-owned profile or has more than one. The
      // asNoTracking flag is not passed on.
      return AccessProfileRepository.GetAllForLockingPlanWithStandardAndFocusDetailsForMedium(UserManager.GetCurrentLockingplanId(), mediumId).Single(ap => ap.OwnerTypeId == AccessProfileOwnerType.Medium);
    }

    public IEnumerable<Tuple<ElectronicComponent, EntryPoint>> GetElectronicComponentsForMedium(int mediumId) {
      int lockinplanId = UserManager.GetCurrentLockingplanId();
      var standardAccessProfiles = AccessProfileRepository.AllForLockingplanIncluding(lockinplanId, ap => ap.DeniedComponents, ap => ap.AllowedComponents).Where(ap => ap.OwnerTypeId == AccessProfileOwnerType.Medium && ap.AssignedMedia.Any(m => m.Id == mediumId)).ToList();
      var entryPoints = EntryPointRepository.AllForLockingplanIncluding(lockinplanId, ep => ep.Hierarchy.Parent.Parent.Parent).ToList();

      // GroupJoin followed by DefaultIfEmpty is a left outer join. It yields one tuple per
      // matching entry point, or one tuple with a null entry point when the component has none. A
      // component allowed by two profiles therefore appears twice.
      return standardAccessProfiles.SelectMany(ac => ac.AllowedComponents)
        .ToList()
        .GroupJoin(entryPoints,
                   component => (int?)component.Id,
                   entryPoint => entryPoint.ElectronicComponentId,
                  (component, tuple) => new { component = component, tuple = tuple })
        .SelectMany(a => a.tuple.DefaultIfEmpty(),
                   (a, tupleResult) => new Tuple<ElectronicComponent, EntryPoint>(a.component, tupleResult)).ToList();
    }

    public IEnumerable<Tuple<ElectronicComponent, AccessProfile, EntryPoint>> GetAllElectronicComponentsWithAccessProfilesAndEntryPointsForMedium(int mediumId) {
      // Keyed by component id so each component is returned at most once; a later write replaces
      // an earlier one.
      Dictionary<int, Tuple<ElectronicComponent, AccessProfile, EntryPoint>> components = new Dictionary<int, Tuple<ElectronicComponent, AccessProfile, EntryPoint>>();

      var addedItems = EntryPointRepository.AllForLockingplanIncluding(UserManager.GetCurrentLockingplanId(), ep => ep.Hierarchy.Parent.Parent.Parent, ep => ep.ElectronicComponent, ep => ep.ElectronicComponent.AllowedAccessProfiles, ep => ep.ElectronicComponent.AllowedAccessProfiles.Select(ap => ap.AssignedMedia))
        .Where(ep => ep.ElectronicComponent != null && ep.ElectronicComponent.AllowedAccessProfiles.Any(ap => ap.OwnerTypeId == AccessProfileOwnerType.Component && ap.AssignedMedia.Any(m => m.Id == mediumId)));
      foreach (var addedItem in addedItems.ToList()) {
        // If several entry points share a component, only the last one seen is kept. Single throws
        // when a component carries more than one component-owned profile.
        components[addedItem.ElectronicComponentId.Value] = Tuple.Create(addedItem.ElectronicComponent, addedItem.ElectronicComponent.AllowedAccessProfiles.Single(ap => ap.OwnerTypeId == AccessProfileOwnerType.Component), addedItem);
      }

      // This is still a deferred query, so it runs again against the repository inside the next
      // filter.
      var addedItemsId = addedItems.Select(ep => ep.ElectronicComponentId);
      // The second pass adds components granted to the medium that the entry-point pass did not
      // find, giving each a null entry point.
      foreach (var item in ElectronicComponentRepository.AllForLockingplanIncluding(UserManager.GetCurrentLockingplanId(), ec => ec.AllowedAccessProfiles, ec => ec.AllowedAccessProfiles.Select(ap => ap.AssignedMedia))
      .Where(ec => !addedItemsId.Contains(ec.Id) && ec.AllowedAccessProfiles.Any(ap => ap.OwnerTypeId == AccessProfileOwnerType.Component && ap.AssignedMedia.Any(m => m.Id == mediumId))).ToList()) {
        components[item.Id] = new Tuple<ElectronicComponent, AccessProfile, EntryPoint>(item, item.AllowedAccessProfiles.Single(ap => ap.OwnerTypeId == AccessProfileOwnerType.Component), null);
      }

      return components.Values.ToList();
    }

    public StandardUseElectronicMedium GetElectronicMediumFullDetailsForStandardAndFocus(int id) {
      var lockingPlanId = UserManager.GetCurrentLockingplanId();

      // Returns null when no electronic medium with this id exists in the plan.
      return MediaRepository.GetAllElectronicForLockingPlanWithDetailsForStandardAndFocus(lockingPlanId).FirstOrDefault(m => m.Id == id);

    }
  }
}
