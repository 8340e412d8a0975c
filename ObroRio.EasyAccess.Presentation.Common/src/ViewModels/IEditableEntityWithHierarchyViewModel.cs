using System.Collections.Generic;
using ObroRio.EasyAccess.Data.Model.Components;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    /// <summary>Decorates entity view-models that have member properties of type <c>Hierarchy</c> (like Building, Property, Floor, Company), which accept <c>int?</c> or <c>string</c></summary>
    public interface IEditableEntityWithHierarchyViewModel
    {
        /// <summary>
        /// Name and Id pairs for each hierarchy level; the Available lists hold the choices.
        /// </summary>
        string PropertyName { get; }
        string BuildingName { get; }
        string FloorName { get; }
        string TenantCompany { get; }
        int? PropertyId { get; }
        int? BuildingId { get; }
        int? FloorId { get; }
        int? CompanyId { get; }
        IEnumerable<HierarchyItem> AvailableProperties { get; }
        IEnumerable<HierarchyItem> AvailableBuildings { get; }
        IEnumerable<HierarchyItem> AvailableFloors { get; }
        IEnumerable<HierarchyItem> AvailableCompanies { get; }
        /// <summary>
        /// Fills the Available lists from the full hierarchy tree.
        /// </summary>
        void SetAvailableHierarchyTree(IEnumerable<Hierarchy> hierarchyList);
        void HierarchyListCleanup();
        /// <summary>
        /// Writes the selected hierarchy values back to the entity.
        /// </summary>
        void ApplyHierarchyChange();
    }
}
