/*
 * Display item that wraps one EntryPoint and turns its hierarchy names, door, room, and its
 * mechanical component's position and article number into bindable values that are computed on
 * every read.
 */
namespace ObroRio.EasyAccess.Presentation.Components.ViewModels
{
    using ObroRio.EasyAccess.Common.Core.Helpers;
    using ObroRio.EasyAccess.Data.Model.Components;
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;

    public class EntryPointWithMechanicalComponentViewModelItem : ViewModelBase
    {
        public EntryPoint EntryPoint { get; private set; }

        public int Id => EntryPoint.Id;

        /// <summary>
        /// The hierarchy names use null-conditional access and give null for a null EntryPoint,
        /// while Id, DoorNumber and RoomName read EntryPoint directly.
        /// </summary>
        public string PropertyName => EntryPoint?.GetHierarchyNameAtLevel(HierarchyDepthIndex.PropertyName);
        public string BuildingName => EntryPoint?.GetHierarchyNameAtLevel(HierarchyDepthIndex.BuildingName);
        public string FloorName => EntryPoint?.GetHierarchyNameAtLevel(HierarchyDepthIndex.FloorName);
        public string TenantCompany => EntryPoint?.GetHierarchyNameAtLevel(HierarchyDepthIndex.TenantCompany);
		public string DoorNumber => EntryPoint.DoorNumber;
		public string RoomName => EntryPoint.RoomName;
        public int? PositionId => EntryPoint.MechanicalComponent?.ConceptPositionId;

        /// <summary>
        /// Without a mechanical component this gives an empty string, while PositionId gives null.
        /// It can also be null when the component has no ConceptPosition.
        /// </summary>
        public string Position => EntryPoint.MechanicalComponent != null ? EntryPoint.MechanicalComponent.ConceptPosition?.Position : string.Empty;

        public string MechanicalArticleNumber => EntryPoint.MechanicalComponent != null ? EntryPoint.MechanicalComponent.ArticleNumber : string.Empty;

        /// <summary>
        /// Only the reference is stored, and no property raises a change, so later changes to the
        /// entry point show only when a binding reads the value again.
        /// </summary>
        public EntryPointWithMechanicalComponentViewModelItem(EntryPoint entryPoint)
        {
            this.EntryPoint = entryPoint;
        }
    }
}
