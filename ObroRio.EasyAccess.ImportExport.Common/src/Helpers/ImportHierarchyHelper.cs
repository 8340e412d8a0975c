/*
 * Resolves an imported location path of property, building, floor and tenant company into a chain
 * of Hierarchy nodes at levels 0 to 3, reusing nodes from an optional list and creating the rest.
 * ImportHierarchy walks down the levels, and FindOrCreateHierarchy looks up each node under the
 * parent found one step earlier. New nodes are appended to the same list, so repeated imports of
 * the same path share nodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Common.Localization.Model;
using ObroRio.EasyAccess.Data.Model.Components;

namespace ObroRio.EasyAccess.ImportExport.Common.Helpers
{
    public static class ImportHierarchyHelper
    {
        /// <summary>
        /// A lower level forces all the higher ones: a tenant company implies a floor, building and
        /// property, and blank names among those are filled with localized defaults. For example,
        /// only floorName F1 gives the default property, then the default building, then F1, and
        /// the F1 node is returned. With every name blank the result is null; with only a property,
        /// the level-0 node is returned.
        /// </summary>
        public static Hierarchy ImportHierarchy(string propertyName, string buildingName, string floorName, string tenantCompany, int lockingplanId, ICollection<Hierarchy> availableHierarchyList = null)
        {
            var hasTenantCompany = !string.IsNullOrWhiteSpace(tenantCompany);
            var hasFloor = hasTenantCompany || !string.IsNullOrWhiteSpace(floorName);
            var hasBuilding = hasFloor || !string.IsNullOrWhiteSpace(buildingName);
            if (!hasBuilding && string.IsNullOrWhiteSpace(propertyName))
            {
                return null;
            }

            Hierarchy result = FindOrCreateHierarchy(string.IsNullOrWhiteSpace(propertyName) ? EasyAccess.Common.Localization.Model.EntryPoint.PropertyNames.DefaultPropertyName : propertyName, 0, lockingplanId, availableHierarchyList: availableHierarchyList);
            if (!hasBuilding)
            {
                return result;
            }

            result = FindOrCreateHierarchy(string.IsNullOrWhiteSpace(buildingName) ? EasyAccess.Common.Localization.Model.EntryPoint.PropertyNames.DefaultBuildingName : buildingName, 1, lockingplanId, result, availableHierarchyList);
            if (!hasFloor)
            {
                return result;
            }

            result = FindOrCreateHierarchy(string.IsNullOrWhiteSpace(floorName) ? EasyAccess.Common.Localization.Model.EntryPoint.PropertyNames.DefaultFloorName : floorName, 2, lockingplanId, result, availableHierarchyList);
            if (!hasTenantCompany)
            {
                return result;
            }

            result = FindOrCreateHierarchy(tenantCompany, 3, lockingplanId, result, availableHierarchyList);
            return result;
        }

        /// <summary>
        /// Without a list, every call creates a new node, so each call to ImportHierarchy builds a
        /// fresh chain.
        /// </summary>
        private static Hierarchy FindOrCreateHierarchy(string hierarchyName, int level, int lockingplanId, Hierarchy parent = null, ICollection<Hierarchy> availableHierarchyList = null)
        {
            var foundHierarchy = FindHierarchy(hierarchyName, level, lockingplanId, parent, availableHierarchyList);
            if (foundHierarchy == null)
            {
                var newHierarchy = new Hierarchy
                {
                    Name = hierarchyName,
                    Parent = parent,
                    LockingplanId = lockingplanId
                };

                if (availableHierarchyList != null)
                {
                    availableHierarchyList.Add(newHierarchy);
                }

                return newHierarchy;
            }

            return foundHierarchy;
        }

        /// <summary>
        /// A match needs the same locking plan, the exact case-sensitive name, the same level and
        /// the same parent. The first list entry that matches wins.
        /// </summary>
        private static Hierarchy FindHierarchy(string hierarchyName, int level, int lockingplanId, Hierarchy parent = null, ICollection<Hierarchy> availableHierarchyList = null)
        {
            if (availableHierarchyList == null || availableHierarchyList.Count == 0)
            {
                return null;
            }

            var foundHierarchies = availableHierarchyList
                .Where(h => h.LockingplanId == lockingplanId && string.Equals(hierarchyName, h.Name) && HierarchyLevel(h) == level && h.Parent == parent);

            return foundHierarchies.FirstOrDefault();
        }

        /// <summary>
        /// Counts parent links up to the root, so a root is level 0. A chain of more than three
        /// parents throws ArgumentException.
        /// </summary>
        private static int HierarchyLevel(Hierarchy hierarchy)
        {
            const int MaximumLevel = 3;
            var currentLevel = 0;
            while (hierarchy.Parent != null)
            {
                currentLevel++;
                hierarchy = hierarchy.Parent;
                if (currentLevel > MaximumLevel)
                {
                    throw new ArgumentException("hierarchy");
                }
            }

            return currentLevel;
        }
    }
}
