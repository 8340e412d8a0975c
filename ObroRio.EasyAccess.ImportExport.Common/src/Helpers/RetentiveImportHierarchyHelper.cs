/*
 * Binds a locking-plan id and a collection of hierarchies at construction, then forwards each
 * ProcessHierarchy call, with its property, building, floor and tenant names, to
 * ImportHierarchyHelper.ImportHierarchy. The same collection object goes to every call, so any
 * change that method makes to it is seen by later calls.
 */
using System.Collections.Generic;

namespace ObroRio.EasyAccess.ImportExport.Common.Helpers
{
    using ObroRio.EasyAccess.Data.Model.Components;
    using ObroRio.EasyAccess.Data.Model.LockingPlans;
    using ObroRio.EasyAccess.ImportExport.Common.Operations.Import;
    using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;

    public class RetentiveImportHierarchyHelper
    {
        private readonly int lockingplanId;

        private readonly ICollection<Hierarchy> availableHierarchyList;

        public RetentiveImportHierarchyHelper(int lockingplanId, ICollection<Hierarchy> availableHierarchyList)
        {
            this.lockingplanId = lockingplanId;
            this.availableHierarchyList = availableHierarchyList;
        }

        public Hierarchy ProcessHierarchy(string propertyName, string buildingName, string floorName, string tenantCompany)
        {
            return
                ImportHierarchyHelper.ImportHierarchy(
                    propertyName, buildingName, floorName, tenantCompany, this.lockingplanId, this.availableHierarchyList);
        }
    }
}
