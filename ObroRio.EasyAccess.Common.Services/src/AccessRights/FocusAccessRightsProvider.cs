/*
 * Works out, for one locking plan of the focus locking system, which electronic media may open
 * which electronic components, both as a full grid and as per-component or per-medium queries.
 * DoCompileAccessInfo loads media, denied component ids, access profiles with their time profiles,
 * allowed component ids and components in separate queries. It then links them in memory by id, so
 * GetAccessInfo can judge every medium/component pair without more database round trips. The two
 * query overrides express the same denial and profile rules directly as database queries.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using ObroRio.EasyAccess.Data.DataLayer.Resolvers;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Common.Services.Security;
using AccessTimeRestriction = ObroRio.EasyAccess.Common.Services.AccessRights.AccessTimeRestriction;
namespace ObroRio.EasyAccess.Common.Services.AccessRights
{
    /// <summary>
    /// provides access rights for focus locking system
    /// </summary>
    internal class FocusAccessRightsProvider : AccessRightsProviderBase
    {
        // ReSharper disable once TooManyDependencies
        public FocusAccessRightsProvider(int lockingPlanId, IRepositoryFactory repositoryFactory,
            ICurrentUserManager currentUserManager)
            : base(lockingPlanId, repositoryFactory, currentUserManager)

        {
        }
        protected override LockingPlanAccessInfo DoCompileAccessInfo()
        {
            // Only StandardFocusElectronicMedium entries survive OfType, so other medium types in
            // the plan get no row in the result.
            var electronicMedia = MediaRepository.AllForLockingplanIncluding(LockingPlanId,
                    m => m.Article,
                    m => m.Designation,
                    m => m.Person, m => ((StandardUseElectronicMedium) m).AccessProfiles)
                .OfType<StandardFocusElectronicMedium>().ToList();
            // read denied components for all media at once
            var allDeniedComponents = MediaRepository.AllForLockingplanIncluding(LockingPlanId)
                .OfType<StandardFocusElectronicMedium>().Select(m => new {m.Id, Denied = m.ElectronicComponentsWhichMediumIsDenied.Select(ec => ec.Id)})
                .ToDictionary(t=> t.Id, t=> t.Denied.ToList());
            // collect all ids of allowed components in all access profiles and perform a DB query
            var accessProfilesWithTime = AccessProfileRepository.GetAllForLockingPlan(LockingPlanId)
                .Include(ap =>ap.MediumTimeProfile.TimeZones)
                .ToDictionary(ap => ap.Id);
            // Allowed component ids come from a separate projection; a profile with no allowed
            // components maps to an empty list, not a missing key.
            var allowedComponents = AccessProfileRepository.GetAllForLockingPlan(LockingPlanId).Select(ap => new { ap.Id, Allowed = ap.AllowedComponents.Select(ec => ec.Id)})
                .ToDictionary(t => t.Id, t => t.Allowed.ToList());
            var components = ComponentsRepository.AllElectronicComponentForLockingPlanIncluding(LockingPlanId, c => c.Calendar.Details).ToList();
            var componentsLookup = components.ToDictionary(c => c.Id);
            foreach (var ap in accessProfilesWithTime.Values)
            {
                // Replaces each profile's navigation collection with the shared instances from
                // componentsLookup, which carry their loaded calendars; an id missing from the
                // plan's components makes the indexer throw KeyNotFoundException.
                ap.AllowedComponents = allowedComponents[ap.Id].Select(cid => componentsLookup[cid]).ToList();
            }

            var mediaAccessInfos = new MediumAccessInfo[electronicMedia.Count];
            var mai = 0;
            foreach (var em in electronicMedia)
            {
                // Swaps each attached profile for the instance loaded with its time profile, so
                // the time check in GetAccessInfo finds MediumTimeProfile populated.
                em.AccessProfiles = em.AccessProfiles
                    .Select(ap => accessProfilesWithTime[ap.Id])
                    .ToList();
                // allDeniedComponents was built from the same medium filter, so every medium id
                // here is expected to have an entry.
                em.ElectronicComponentsWhichMediumIsDenied = allDeniedComponents[em.Id].Select(cid => componentsLookup[cid]).ToList();
                // Each row is sized and filled in the order of components, so column i refers to
                // the same component for every medium.
                var componentAccessInfos = new ComponentAccessInfo[components.Count];
                var ci = 0;
                foreach (var ec in components)
                {
                    var accessInfo = GetAccessInfo(em, ec);
                    componentAccessInfos[ci++] = new ComponentAccessInfo(ec, accessInfo, GetEntryPoint(ec));
                }

                mediaAccessInfos[mai++] = new MediumAccessInfo(em, componentAccessInfos);
            }

            // The components list is passed alongside so the column order of each row can be
            // matched to its component.
            return CreateLockingPlanAccessInfo(components, mediaAccessInfos);
        }

        protected override IQueryable<StandardUseElectronicMedium> QueryAllowedMediaForComponent(int componentId)
        {
            // A medium qualifies only when it is not denied on the component and at least one of
            // its profiles allows it; a denial overrides any allowing profile.
            return MediaRepository.GetAllElectronicForLockingPlan(LockingPlanId)
                .Where(em => em.ElectronicComponentsWhichMediumIsDenied.All(c => c.Id != componentId))
                .Where(em => em.AccessProfiles.Any(
                    ap => ap.AllowedComponents.Any(ec => ec.Id == componentId)));
        }

        protected override IList<ElectronicComponent> GetAllowedElectronicComponents(int mediumId)
        {
            // GroupBy with FirstOrDefault removes duplicates when several profiles of the medium
            // allow the same component; components that deny this medium are then dropped.
            return AccessProfileRepository.AllForLockingplanIncluding(LockingPlanId)
                .Where(ap => ap.AssignedMedia.Any(m => m.Id == mediumId))
                .SelectMany(ap => ap.AllowedComponents)
                .GroupBy(c => c.Id)
                .Select(g => g.FirstOrDefault())
                .Where(c => c.DeniedMedia.All(m => m.Id != mediumId))
                .ToList();
        }

        private AccessInfo GetAccessInfo(StandardUseElectronicMedium medium, ElectronicComponent component)
        {
            // are medium and lock physically compatible
            if (!IsPhysicallyCompatible(medium, component))
            {
                // Compatibility is checked first, so an incompatible pair reports NoAccess even if
                // the medium is also denied there.
                return AccessInfo.NoAccess;
            }
            // check if medium is denied on lock
            if (medium.ElectronicComponentsWhichMediumIsDenied.Any(c => c.Id == component.Id))
            {
                return AccessInfo.Denied;
            }
            // check if medium is in one of the access profiles related to a lock
            if (!medium.AccessProfiles.Any(
                p => p.AllowedComponents.Any(c => c.Id == component.Id)))
            {
                // A medium with no access profiles, or none listing this component, falls through
                // to NoAccess.
                return AccessInfo.NoAccess;
            }

            // check if time validity is restricted
            var timeProfile =
                medium.AccessProfiles.Select(ap => ap.MediumTimeProfile).FirstOrDefault(tp => tp != null);
            // Only the first non-null time profile in profile order is used; with profiles A
            // (none), B (T1), C (T2), T1 applies and T2 is ignored.
            var timeRestriction = AccessTimeRestriction.For(
                medium.StartDate,
                medium.EndDate, timeProfile);

            // A null restriction means no start/end date or time profile limits access, so plain
            // Allowed is returned.
            return timeRestriction != null
                ? new AccessInfo(new[] {timeRestriction})
                : AccessInfo.Allowed;
        }
    }
}
