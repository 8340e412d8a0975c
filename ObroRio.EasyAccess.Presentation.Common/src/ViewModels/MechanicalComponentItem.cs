/*
 * Row view model that wraps a mechanical component for display, exposing its fields as strings or
 * numbers. When an entry point is given, it also shows that entry point's door, room and hierarchy
 * names. The electronic component is copied from the entry point once in the constructor, so later
 * changes to the entry point's ElectronicComponent do not show here. A command built on first use
 * sends a message that opens the mechanical components grid focused on this row's Id.
 */
using System.Globalization;
using System.Windows.Input;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    public class MechanicalComponentItem : EntityValidatingViewModel<MechanicalComponent>, IClickableId
    {
        private readonly EntryPoint entryPoint;
        private readonly ElectronicComponent electronicComponent;
        private readonly IComponentsManager componentsManager;
        private SafeRelayCommand idLinkClickedCommand;

        /// <summary>
        /// The base call reads componentsManager.MechanicalComponentManipulator, so
        /// componentsManager must not be null; SetEntity runs before the entry point is stored.
        /// </summary>
        public MechanicalComponentItem(MechanicalComponent mechanicalComponent, IComponentsManager componentsManager, EntryPoint entryPoint = null)
            : base(componentsManager.MechanicalComponentManipulator)
        {
            this.componentsManager = componentsManager;
            SetEntity(mechanicalComponent);

            this.entryPoint = entryPoint;
            if (this.entryPoint?.ElectronicComponent != null)
            {
                this.electronicComponent = this.entryPoint.ElectronicComponent;
            }
        }

        public MechanicalComponent MechanicalComponent => Entity;

        public string MechanicalComponentPosition =>
            Entity.ConceptPosition == null ? string.Empty : Entity.ConceptPosition.Position;

        public string MechanicalComponentCount => Entity.Count.ToString(CultureInfo.InvariantCulture);

        public string MechanicalComponentArticleNumber => Entity.ArticleNumber;
      
        public string EntryPointDoorNumber => entryPoint?.DoorNumber;

        public string EntryPointRoomName => entryPoint?.RoomName;

        /// <summary>
        /// Levels 0 to 3 of the entry point hierarchy feed the property, building, floor and tenant
        /// columns; without an entry point all four are null rather than empty.
        /// </summary>
        public string EntryPointPropertyName =>
            entryPoint == null ? null : HierarchyHelper.GetHierarchyNameAtLevel(entryPoint, 0);

        public string EntryPointBuildingName =>
            entryPoint == null ? null : HierarchyHelper.GetHierarchyNameAtLevel(entryPoint, 1);

        public string EntryPointFloorName =>
            entryPoint == null ? null : HierarchyHelper.GetHierarchyNameAtLevel(entryPoint, 2);

        public string EntryPointTenantCompany =>
            entryPoint == null ? null : HierarchyHelper.GetHierarchyNameAtLevel(entryPoint, 3);

        public int MechanicalComponentCylinderNumber => MechanicalComponent.CylinderNumber;

        /// <summary>
        /// Without an electronic component these return 0 and an empty string instead of reading a
        /// null reference.
        /// </summary>
        public int ElectronicComponentCylinderCode => HasElectronicComponent ? electronicComponent.CylinderCode : 0;
        public string ElectronicComponentArticleNumber => HasElectronicComponent ? electronicComponent.ArticleNumber : string.Empty;

        public bool HasElectronicComponent => electronicComponent != null;

        public bool ElectronicAuthorized { get; set; }

        public int? EntryPointId => entryPoint?.Id;

        /// <summary>
        /// Created on first access and reused afterwards; it is enabled only for a non-zero Id, so
        /// a row whose Id is 0 has no active link.
        /// </summary>
        public ICommand IdLinkClicked =>
                idLinkClickedCommand ?? (idLinkClickedCommand = new SafeRelayCommand(
                    OnIdLinkClicked, () => Id != 0));

        /// <summary>
        /// The message names the target view by string and carries this row's Id as the item to
        /// focus.
        /// </summary>
        private void OnIdLinkClicked() =>
            MessengerInstance.Send(new OpenViewWithFocusMessage("MechanicalComponentsGrid", Id));
    }
}
