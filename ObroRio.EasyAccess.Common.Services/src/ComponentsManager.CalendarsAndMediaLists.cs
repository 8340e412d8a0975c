/*
 * Reads components, calendars and media lists that belong to the current user's locking plan. Each
 * query method first asks UserManager for the current locking plan id and then filters repository
 * queries by it. Black lists come from a component's DeniedMedia, white lists from access profiles
 * owned by a component, and SC media from profiles owned by a medium. For a mechanical component,
 * media are found through the matrix designations at its position and flagged by whether a linked
 * electronic component also allows them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;

using ObroRio.EasyAccess.Common.Services.AccessRights;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Calendars;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Components;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Media;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Matrix;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.TimeProfiles;
using ObroRio.EasyAccess.Data.Model.Calendars;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;

namespace ObroRio.EasyAccess.Common.Services
{
    public partial class ComponentsManager : IComponentsManager, ITimeProfileManager, ITimeZoneManager
    {
        public IReadOnlyDictionary<int, int> GetElectronicComponentCylinderCodes()
        {
            return ComponentsRepository.AllElectronicComponentForLockingPlanIncluding(UserManager.GetCurrentLockingplanId())
                .Select(c => new { c.Id, c.CylinderCode }).ToDictionary(ac => ac.Id, ac => ac.CylinderCode);
        }

        public int GetElectronicComponentsInCurrentLockingPlanForSummerTimeCount(bool summerTime)
        {
            return ComponentsRepository
                .AllElectronicComponentForLockingPlanIncluding(UserManager.GetCurrentLockingplanId())
                .Where(ec => ec.SummerTime == summerTime).AsEnumerable().Count(ec => FirmwareTable.SummertimeAvailable(ec.TypeId));
        }


        public IEnumerable<Calendar> GetAllCalendarsForCurrentLockingPlan(bool asNoTracking = false)
        {
            var lockingplanId = UserManager.GetCurrentLockingplanId();
            var query = calendarRepository.GetAllForLockingPlanWithDetailsAndLockingPlan(lockingplanId);
            // Untracked entities are not watched by the context, so later edits to them are not
            // saved through it.
            if (asNoTracking)
            {
                query = query.AsNoTracking();
            }
            return query.ToList();
        }

        public IEnumerable<ElectronicMediumBase> GetMediaBlackListForElectronicComponent(int componentId)
        {
            var lockingplanId = UserManager.GetCurrentLockingplanId();
            // The Where on the id means a component outside the current plan yields an empty list
            // rather than an error.
            return ComponentsRepository.AllElectronicComponentForLockingPlanIncluding(lockingplanId, c => c.DeniedMedia)
                .Where(ec => ec.Id == componentId)
                .SelectMany(m => m.DeniedMedia)
                .Include(m => m.Depot).Include(m => m.Person).Include(m => m.MediumManagementStatus).Include(m => m.MediumType).Include( m => m.Designation).ToList();
        }

        public IEnumerable<int> GetBlackListMediaCodesForElectronicComponent(int componentId)
        {
            var lockingplanId = UserManager.GetCurrentLockingplanId();
            // Same path as the black-list query above, but only each denied medium's code is
            // returned.
            return ComponentsRepository.AllElectronicComponentForLockingPlanIncluding(lockingplanId, c => c.DeniedMedia)
                .Where(ec => ec.Id == componentId)
                .SelectMany(m => m.DeniedMedia)
                .Include(m => m.Depot).Include(m => m.Person).Include(m => m.MediumManagementStatus).Include(m => m.MediumType).Include(m => m.Designation).Select(m => m.MediumCode).ToList();
        }

        public IEnumerable<ElectronicMediumBase> GetWhiteListedMedia(int electronicComponentId)
        {
            var lockingplanId = UserManager.GetCurrentLockingplanId();
            // Media from every component-owned profile that allows the component are concatenated
            // without removing duplicates, so a medium in two such profiles appears twice.
            return AccessProfileRepository.AllForLockingplanIncluding(lockingplanId, a => a.AssignedMedia).Where(ap => ap.OwnerTypeId == AccessProfileOwnerType.Component && ap.AllowedComponents.Any(c => c.Id == electronicComponentId)).SelectMany(a => a.AssignedMedia)
                .Include(m => m.Depot).Include(m => m.Person).Include(m => m.MediumManagementStatus).Include(m => m.MediumType).Include(m => m.Designation).ToList();
        }

        public IEnumerable<int> GetWhiteListedMediaCodesForElectronicComponent(int electronicComponentId)
        {
            var lockingplanId = UserManager.GetCurrentLockingplanId();
            // Unlike GetWhiteListedMedia, Single throws when no component-owned profile, or more
            // than one, allows the component. OfType drops assigned media that are not electronic.
            return AccessProfileRepository.AllForLockingplanIncluding(lockingplanId, a => a.AssignedMedia).Single(a => a.OwnerTypeId == AccessProfileOwnerType.Component && a.AllowedComponents.Any(c => c.Id == electronicComponentId)).AssignedMedia.OfType<ElectronicMediumBase>().Select(m => m.MediumCode);
        }

        public IEnumerable<ElectronicMediumBase> GetScMedia(int electronicComponentId)
        {
            var lockingplanId = UserManager.GetCurrentLockingplanId();
            // Nothing is materialised here, so the query runs only when the caller enumerates it
            // and needs the underlying context to still be alive then.
            return AccessProfileRepository.AllForLockingplan(lockingplanId).AsNoTracking().Where(a => a.OwnerTypeId == AccessProfileOwnerType.Medium && a.AllowedComponents.Any(c => c.Id == electronicComponentId)).SelectMany(a => a.AssignedMedia)
                .Include(m => m.Depot).Include(m => m.Person).Include(m => m.MediumManagementStatus).Include(m => m.MediumType).Include(m => m.Designation);
        }

        public IEnumerable<Tuple<Medium, bool>> GetAllowedMediaForMechanicalComponent(int mechanicalComponentId)
        {
            // Id 0 short-circuits to an empty result without touching any repository.
            if(mechanicalComponentId == 0)
            {
                return Enumerable.Empty<Tuple<Medium, bool>>();
            }
            var lockingplanId = UserManager.GetCurrentLockingplanId();
            var pid = MechanicalComponentRepository.Find(mechanicalComponentId).ConceptPositionId;
            var entry = EntryPointRepository.All.FirstOrDefault(e => e.MechanicalComponentId == mechanicalComponentId);
            // Designations placed at the mechanical component's matrix position decide which media
            // are candidates.
            var designations = matrixRepository.AllForLockingplanIncluding(lockingplanId).Where(m => m.PositionId == pid).Select(x => x.DesignationId).ToArray();

            var allMedia = mediaRepository.AllForLockingplanIncluding(lockingplanId, m => m.Person, m => m.Designation, m => m.MediumManagementStatus, m => m.Depot).Where(m => designations.Any(d => d == m.DesignationId)).ToList();
            IList<int> electronicsEntryIds;
            // Only an entry point that links the mechanical component to an electronic component
            // adds electronic permissions; otherwise every medium is flagged false.
            if (entry != null && entry.ElectronicComponentId.HasValue)
            {
                electronicsEntryIds = accessRightsManager.GetAllowedMediaForComponent(entry.ElectronicComponentId.Value).Select(m => m.Id).ToList();
            }
            else
            {
                electronicsEntryIds = new int[0];
            }
            // Left join of candidate media with the allowed ids: e.g. media 5 and 7 with allowed
            // ids [7] give (5,false) and (7,true). An unmatched medium gets the default 0, hence
            // the i != 0 test. A duplicated allowed id yields the medium twice.
            return allMedia.GroupJoin(electronicsEntryIds, m => m.Id, e => e, (m, eid) => new { m, eid }).SelectMany(a => a.eid.DefaultIfEmpty(), (a, i) => new Tuple<Medium, bool>(a.m, i != 0)).ToArray();
        }

        public void ReloadComponentTimeProfile(ComponentTimeProfile entity)
        {
            componentTimeProfileRepository.Reload(entity);
        }
    }
}
