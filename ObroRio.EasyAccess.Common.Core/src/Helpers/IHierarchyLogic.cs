/*
 * Declares lookups between entry points and hierarchies: reading an entry point's name at one
 * level, and finding the hierarchy that matches four level names within a locking plan. The search
 * can be limited to a collection the caller supplies.
 */
using System.Collections.Generic;
using ObroRio.EasyAccess.Data.Model.Components;

namespace ObroRio.EasyAccess.Common.Core.Helpers
{
    public interface IHierarchyLogic
    {
        string GetHierarchyNameAtLevel(EntryPoint entryPoint, int hierarchyLevel);

        Hierarchy GetHierarchyAssociatedWithEntryPoint(string propertyName, string buildingName,
            string floorName, string tenantCompany,
            int lockingplanId,
            ICollection<Hierarchy> availableHierarchyList = null);
    }
}
