namespace ObroRio.EasyAccess.Common.Services
{
    using System.Collections.Generic;
    using System.Linq;

    using ObroRio.EasyAccess.Common.Core.Helpers;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.Components;
    using ObroRio.EasyAccess.Data.DataLayer.Resolvers;
    using ObroRio.EasyAccess.Data.Model.Components;

    /// <summary>
    /// The hierarchy names of entry points (property, building, floor, tenant company) the entry
    /// point and component lists show, and the node a set of those names leads to.
    /// </summary>
    public class HierarchyLogic : IHierarchyLogic
    {
        private readonly IHierarchyRepository hierarchyRepository;

        public HierarchyLogic(IRepositoryFactory repositoryFactory)
        {
            this.hierarchyRepository = repositoryFactory.Resolve<IHierarchyRepository>();
        }

        public string GetHierarchyNameAtLevel(EntryPoint entryPoint, int hierarchyLevel)
        {
            return entryPoint.GetHierarchyNameAtLevel(hierarchyLevel);
        }

        /// <summary>
        /// The node named by the deepest non-empty name whose ancestors carry the names before it;
        /// null when the plan has no such node.
        /// </summary>
        public Hierarchy GetHierarchyAssociatedWithEntryPoint(string propertyName, string buildingName,
            string floorName, string tenantCompany,
            int lockingplanId,
            ICollection<Hierarchy> availableHierarchyList = null)
        {
            var names = new[] { propertyName, buildingName, floorName, tenantCompany }
                .TakeWhile(name => !string.IsNullOrEmpty(name))
                .ToList();
            if (names.Count == 0)
            {
                return null;
            }

            var hierarchies = availableHierarchyList
                ?? this.hierarchyRepository.AllForLockingplanIncluding(lockingplanId, h => h.Parent).ToList();
            var level = names.Count - 1;
            return hierarchies.FirstOrDefault(h => h.LockingplanId == lockingplanId
                && h.GetHierarchyLevel() == level
                && Enumerable.Range(0, names.Count).All(l => h.GetHierarchyAtLevel(l)?.Name == names[l]));
        }
    }
}
