namespace ObroRio.EasyAccess.Common.Core.Helpers
{
    using ObroRio.EasyAccess.Data.Model.Components;

    /// <summary>
    /// Walks the parent chain of a <see cref="Hierarchy"/> node. Level 0 is the root (property),
    /// then building, floor and tenant company (see <see cref="HierarchyDepthIndex"/>).
    /// </summary>
    public static class HierarchyHelper
    {
        /// <summary>
        /// The depth of the node: 0 for a node without parent.
        /// </summary>
        public static int GetHierarchyLevel(this Hierarchy hierarchy)
        {
            var level = 0;
            for (var node = hierarchy.Parent; node != null; node = node.Parent)
            {
                level++;
            }

            return level;
        }

        /// <summary>
        /// The ancestor of the node (or the node itself) at <paramref name="level"/>; null when the
        /// node lies above that level.
        /// </summary>
        public static Hierarchy GetHierarchyAtLevel(this Hierarchy hierarchy, int level)
        {
            if (hierarchy == null)
            {
                return null;
            }

            var node = hierarchy;
            for (var depth = hierarchy.GetHierarchyLevel(); depth > level; depth--)
            {
                node = node.Parent;
            }

            return node.GetHierarchyLevel() == level ? node : null;
        }

        /// <summary>
        /// The name of the entry point's hierarchy node at <paramref name="hierarchyLevel"/>, or null.
        /// </summary>
        public static string GetHierarchyNameAtLevel(this EntryPoint entryPoint, int hierarchyLevel)
        {
            var node = entryPoint.Hierarchy.GetHierarchyAtLevel(hierarchyLevel);
            return node != null ? node.Name : null;
        }
    }
}
