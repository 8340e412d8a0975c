/*
 * Wraps a Hierarchy entity and exposes its Id, Name and ParentId, read from the entity on each
 * access.
 */
using ObroRio.EasyAccess.Data.Model.Components;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    public class HierarchyItem
    {
        private readonly Hierarchy hierarchy;

        public int Id => hierarchy.Id;

        public string Name => hierarchy.Name;

        public int? ParentId => hierarchy.ParentId;

        public HierarchyItem(Hierarchy entity)
        {
            hierarchy = entity;
        }
    }
}
