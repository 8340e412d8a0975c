/*
 * Works out, from access profiles, which electronic components each focus medium of one locking
 * plan may open, and under which time restriction. DoCompileAccessInfo loads the media with their
 * profiles and the components with their calendars once. It then calls GetAccessInfo for every
 * medium and component pair. The two query overrides answer the reverse questions directly from
 * access profile queries: which media a component admits, and which components a medium may open.
 */
using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Data.DataLayer.Resolvers;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Common.Services.Security;

namespace ObroRio.EasyAccess.Common.Services.AccessRights
{
    class StandardAccessRightsProvider : AccessRightsProviderBase
    {
        public StandardAccessRightsProvider(int lockingPlanId, IRepositoryFactory repositoryFactory, ICurrentUserManager currentUserManager)
            : base(lockingPlanId, repositoryFactory, currentUserManager)
        {

        }

        protected override LockingPlanAccessInfo DoCompileAccessInfo()
        {
            // The includes load the profiles, their allowed components and their time zones up
            // front, so that GetAccessInfo can walk them on the loaded objects. Only focus media
            // are kept after loading.
            var focusMedia = MediaRepository.AllForLockingplanIncluding(LockingPlanId,
                m => m.Article,
                m => m.Designation,
                m => m.Person,
                m => ((StandardUseElectronicMedium) m).AccessProfiles,
                m => ((StandardUseElectronicMedium) m).AccessProfiles.Select(ap => ap.AllowedComponents),
                m => ((StandardUseElectronicMedium) m).AccessProfiles.Select(ap => ap.MediumTimeProfile.TimeZones))
                .OfType<StandardFocusElectronicMedium>().ToList();

            var components = ComponentsRepository.AllElectronicComponentForLockingPlanIncluding(LockingPlanId, c => c.Calendar.Details)
                .ToList();

            // The arrays are sized to the loaded counts and filled through the counters m and i.
            // With 3 media and 5 components, this gives 3 entries of 5 component entries each.
            var allMediumAccesses = new MediumAccessInfo[focusMedia.Count];

            var m = 0;

            foreach (var medium in focusMedia)
            {
                var componentAccessInfos = new ComponentAccessInfo[components.Count];
                var i = 0;
                foreach (var component in components)
                {
                    var accessInfo = GetAccessInfo(medium, component);
                    componentAccessInfos[i++] = new ComponentAccessInfo(component, accessInfo, GetEntryPoint(component));
                }
                allMediumAccesses[m++] = new MediumAccessInfo(medium, componentAccessInfos);
            }

            return CreateLockingPlanAccessInfo(components, allMediumAccesses);
        }

        protected override IQueryable<StandardUseElectronicMedium> QueryAllowedMediaForComponent(int componentId)
        {
            // Only profiles owned by a component that also list this component id are used. The
            // media assigned to them are flattened into one query.
            var assignedMedia = AccessProfileRepository.AllForLockingplanIncluding(LockingPlanId, a => a.AssignedMedia)
                .Where(ap => ap.OwnerTypeId == AccessProfileOwnerType.Component
                             && ap.AllowedComponents.Any(c => c.Id == componentId))
                .SelectMany(a => a.AssignedMedia);

            return assignedMedia;
        }

        protected override IList<ElectronicComponent> GetAllowedElectronicComponents(int mediumId)
        {
            // Grouping by Id keeps one entry per component. If two of the medium's profiles both
            // allow component 7, it appears once.
            return
                AccessProfileRepository.AllForLockingplanIncluding(LockingPlanId)
                    .Where(ap => ap.AssignedMedia.Any(m => m.Id == mediumId))
                    .SelectMany(ap => ap.AllowedComponents)
                    .GroupBy(c => c.Id).Select(g => g.FirstOrDefault())
                    .ToList();
        }

        private AccessInfo GetAccessInfo(StandardUseElectronicMedium medium, ElectronicComponent component)
        {
            // Physical compatibility is checked first. An incompatible pair gets no access,
            // whatever the profiles say.
            if (!IsPhysicallyCompatible(medium, component))
                return AccessInfo.NoAccess;

            // This is true when at least one profile of the medium lists the component by Id. If
            // no profile does, the result is no access.
            var noLogicalAccess = medium
                .AccessProfiles.Any(p => p.AllowedComponents.Any(c => c.Id == component.Id));

            if (!noLogicalAccess)
                return AccessInfo.NoAccess;

            // The first non-null medium time profile, in profile order, is combined with the
            // medium's start and end dates. If this yields no restriction, access is unrestricted.
            var profile = medium.AccessProfiles.Select(ap => ap.MediumTimeProfile).FirstOrDefault(tp => tp != null);
            var restriction = AccessTimeRestriction.For(medium.StartDate, medium.EndDate, profile);

            if (restriction != null)
                return new AccessInfo(new [] {restriction});

            return AccessInfo.Allowed;
        }
    }
}
