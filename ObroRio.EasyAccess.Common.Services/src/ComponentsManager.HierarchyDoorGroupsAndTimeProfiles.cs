/*
 * Part of ComponentsManager that reads entry points, door groups and component time profiles,
 * mostly within the locking plan that UserManager reports as current. Entry points for a hierarchy
 * subtree come from a private query builder and are then paired in memory with their map
 * positions. The door group methods look up, create and save groups and list free door group
 * codes. The time profile methods read profiles, with change tracking optionally off, and keep an
 * id-to-name dictionary in a field that is reused until a refresh is asked for.
 */
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Components;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.TimeProfiles;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Visualization;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using ObroRio.EasyAccess.Data.Model.Visualization;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace ObroRio.EasyAccess.Common.Services
{
    public partial class ComponentsManager : IComponentsManager, ITimeProfileManager, ITimeZoneManager
    {
        /// <summary>
        /// Returns one tuple per entry point under headHierarchyId, or in the whole plan when it is
        /// 0. The second item is the entry point's map position in the current plan, or null if it
        /// has none. The two flags turn off change tracking separately for entry points and for map
        /// positions.
        /// </summary>
        public IEnumerable<Tuple<EntryPoint, EntryPointMapPosition>> GetRelativeEntryPointsWithMapPositionForHierarchy(int headHierarchyId, bool asNoTrackingEntryPoints = false, bool asNoTrackingMapPositions = false)
        {
            var lockingplanId = UserManager.GetCurrentLockingplanId();

            var epQuery =
                this.GetQueryableRelativeEntryPointsForHierarchy(headHierarchyId)
                    .Include(ep => ep.ElectronicComponent)
                    .Include(ep => ep.ElectronicComponent.DoorGroups);

            if (asNoTrackingEntryPoints)
            {
                epQuery = epQuery.AsNoTracking();
            }

            // Loaded here so that epids is an in-memory sequence, which the map position query
            // then filters by as a fixed list of ids.
            var entryPoints = epQuery.ToList();
            var epids = entryPoints.Select(ep => ep.Id);


            var mpQuery = this.entryPointMapPositionRepository.AllForLockingplan(lockingplanId).Where(mp => epids.Contains(mp.EntryPointId));

            if (asNoTrackingMapPositions)
            {
                mpQuery = mpQuery.AsNoTracking();
            }

            //for better performance, load the entire list and then match them in memory
            var mapPositionList = mpQuery.ToList();
            // FirstOrDefault takes only the first map position found for each entry point, and
            // each entry point scans the whole list, so the cost grows with entry points times
            // positions.
            return entryPoints.Select(entryPoint => new { entryPoint, mapPosition = mapPositionList.FirstOrDefault(mp => mp.EntryPointId == entryPoint.Id) })
                .Select(a => new Tuple<EntryPoint, EntryPointMapPosition>(a.entryPoint, a.mapPosition)).ToList();
        }

        /// <summary>
        /// Nothing is run here; the query runs only when the caller enumerates it, so callers can
        /// still add Include or AsNoTracking first.
        /// </summary>
        private IQueryable<EntryPoint> GetQueryableRelativeEntryPointsForHierarchy(int headHierarchyId)
        {
            var lockingplanId = UserManager.GetCurrentLockingplanId();

            var epQuery =
                this.EntryPointRepository.AllForLockingplanIncluding(lockingplanId);

            //filter by head hierarchy (if != 0)
            if (headHierarchyId != 0)
            {
                // A hierarchy matches if it is the head itself or lies one to three levels below
                // it, followed through Parent links. Example: head 5, child 8 (parent 5),
                // grandchild 12 (parent 8) and great-grandchild 20 (parent 12) all match, while a
                // level below 20 does not.
                var relativeHierarchies = this.hierarchyRepository.AllForLockingplan(lockingplanId).Where(h => h.Id == headHierarchyId || h.ParentId == headHierarchyId || h.Parent.ParentId == headHierarchyId || h.Parent.Parent.ParentId == headHierarchyId);

                // relativeHierarchies stays an unexecuted query, so this filter becomes part of
                // the same database query as the entry points.
                epQuery = epQuery.Where(ep => relativeHierarchies.Any(h => h.Id == ep.HierarchyId));
            }

            return epQuery;
        }

        #region DoorGroup

        public DoorGroup GetDoorGroupFullDetails(int id)
        {
            var lockingplanId = UserManager.GetCurrentLockingplanId();
            // Returns null when no door group with this id exists in the current plan.
            return this.doorGroupRepository.GetAllForLockingPlanWithDetails(lockingplanId).Where(dg => dg.Id == id).FirstOrDefault();
        }

        public DoorGroup GetDoorGroup(int id)
        {
            var planId = UserManager.GetCurrentLockingplanId();
            // Unlike GetDoorGroupFullDetails, no related data is asked for here; the plan check is
            // written into the filter.
            return this.doorGroupRepository.All.FirstOrDefault(dg => dg.Id == id && dg.LockingplanId == planId);
        }

        public IReadOnlyDictionary<int, int> GetDoorGroupCodes()
        {
            var planId = UserManager.GetCurrentLockingplanId();
            // Only the id and code columns are selected before the dictionary is built.
            return this.doorGroupRepository.All.Where(dg => dg.LockingplanId == planId).Select(dg => new { dg.Id, dg.DoorGroupCode }).ToDictionary(dg => dg.Id, dg => dg.DoorGroupCode);
        }

        public IEnumerable<DoorGroup> GetDoorGroupsInCurrentLockingPlanForElectronicComponent(int electronicComponentId, bool asNoTracking = false)
        {
            var doorGroupQuery = this.doorGroupRepository.GetAllForLockingPlanAndElectronicComponentNoDetails(UserManager.GetCurrentLockingplanId(), electronicComponentId).Include(dg => dg.ElectronicComponents);
            if (asNoTracking)
            {
                doorGroupQuery = doorGroupQuery.AsNoTracking();
            }
            return doorGroupQuery.ToList();
        }

        public DoorGroup CreateNewDoorGroup()
        {
            var ret = this.doorGroupRepository.CreateNew<DoorGroup>();
            ret.LockingplanId = UserManager.GetCurrentLockingplanId();
            return ret;
        }

        public void InsertOrUpdateDoorGroup(DoorGroup doorGroup)
        {
            doorGroupRepository.InsertOrUpdate(doorGroup);
        }

        public IEnumerable<int> AvailableDoorGroupCodes(int[] includingCodes)
        {
            List<int> doorGroupCodes = new List<int>();
            // The codes to choose from are always 1 to 1000.
            for (int DoorGroupCode = 1; DoorGroupCode <= 1000; DoorGroupCode++)
            {
                doorGroupCodes.Add(DoorGroupCode);
            }
            var existingCodes = this.doorGroupRepository.AllForLockingplan(UserManager.GetCurrentLockingplanId()).Select(dg => dg.DoorGroupCode).ToList();
            // The result is lazy, but existingCodes has already been loaded. Example: codes
            // {1,2,3} in use and includingCodes {2} gives 4..1000 followed by 2, with duplicates
            // removed by Union.
            return doorGroupCodes.Except(existingCodes).Union(includingCodes);
        }

        #endregion DoorGroup

        #region TimeProfiles

        public IEntityManipulator<ComponentTimeProfile, int> ComponentTimeProfileManipulator { get; private set; }

        public IEnumerable<ComponentTimeProfile> GetComponentTimeProfilesForCurrentLockingPlan(bool asNoTracking = false)
        {
            var queryable = this.componentTimeProfileRepository.AllForLockingplan(UserManager.GetCurrentLockingplanId());
            if (asNoTracking)
            {
                queryable = queryable.AsNoTracking();
            }
            return queryable.ToList();
        }

        /// <summary>
        /// Same as the method above, but for the plan id given instead of the current one.
        /// </summary>
        public IEnumerable<ComponentTimeProfile> GetComponentTimeProfilesForLockingPlan(int lockingplanId, bool asNoTracking = false)
        {
            var queryable = this.componentTimeProfileRepository.AllForLockingplan(lockingplanId);
            if (asNoTracking)
            {
                queryable = queryable.AsNoTracking();
            }
            return queryable.ToList();
        }

        public IEnumerable<ComponentTimeProfile> GetComponentTimeProfilesWithDetailsForLockingPlan(int lockingplanId)
        {
            // Unlike the two methods above, no ToList is called here, so results are produced when
            // the caller enumerates them.
            return componentTimeProfileRepository.AllForLockingplanIncluding(lockingplanId, ct => ct.TimeZones);
        }

        public ComponentTimeProfile GetComponentTimeProfileIncludingDetails(int componentTimeProfileId)
        {
            return this.componentTimeProfileRepository.AllForLockingplanIncluding(UserManager.GetCurrentLockingplanId(), ct => ct.TimeZones).FirstOrDefault(ct => ct.Id == componentTimeProfileId);
        }

        public TimeProfile GetTimeProfileIncludingDetails(int timeProfileId)
        {
            // The id is looked up as a component time profile in the current plan, and the result
            // is returned as its TimeProfile type.
            return this.GetComponentTimeProfileIncludingDetails(timeProfileId);
        }

        public IDictionary<int, string> GetTimeProfileIdsAndNames(bool refresh = false)
        {
            if (refresh)
            {
                this.preloadedTimeProfileNames = null;
            }
            int lockingplanId = UserManager.GetCurrentLockingplanId();
            // The cached dictionary is not tied to a plan id, so once filled it is returned
            // unchanged, even after the current plan changes, until refresh is true.
            return this.preloadedTimeProfileNames ?? (this.preloadedTimeProfileNames = this.componentTimeProfileRepository.AllForLockingplan(lockingplanId).Select(ctp => new { ctp.Id, ctp.Name }).ToDictionary(x => x.Id, x => x.Name));
        }

        #endregion TimeProfiles
    }
}
