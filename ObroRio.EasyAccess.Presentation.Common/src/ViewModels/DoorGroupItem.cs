/*
 * A view model for a door group that reads its identity and text fields from the DoorGroup model.
 * The longer constructor also pairs each of the group's electronic components with its entry
 * point. The IdLinkClicked command sends a messenger request to open the "DoorGroupsGrid" view
 * focused on this group's Id.
 */
namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    using ObroRio.EasyAccess.Common.Core.Helpers;
    using System.Collections.Generic;
    using ObroRio.EasyAccess.Common.Services;
    using ObroRio.EasyAccess.Data.Model.Components;
    using ObroRio.EasyAccess.Presentation.Common.Commands;
    using ObroRio.EasyAccess.Presentation.Common.Messages;
    using System;
    using System.Linq;
    using System.Windows.Input;

    /// <summary>
    /// ViewModel for DoorGroupItem
    /// </summary>
    public class DoorGroupItem : ViewModelBase, IClickableId
    {
        private readonly DoorGroup doorGroup;
        private SafeRelayCommand idLinkClickedCommand;

        protected IComponentsManager ComponentsManager { get; private set; }

        /// <summary>
        ///     Initializes a new instance of the <see cref="DoorGroupItem" /> class.
        /// </summary>
        public DoorGroupItem(DoorGroup doorGroup, IComponentsManager componentsManager)
        {
            if (componentsManager == null)
            {
                throw new ArgumentNullException(nameof(componentsManager));
            }
            this.doorGroup = doorGroup;
            this.ComponentsManager = componentsManager;
        }

        /// <summary>
        /// Left join example: components with Ids 1 and 2 and entry points only for component 1
        /// give two EntryPointItems, the second with a null entry point. The query is deferred, so
        /// each enumeration of EntryPoints runs it again and builds new items.
        /// </summary>
        public DoorGroupItem(DoorGroup doorGroup, IComponentsManager componentsManager, IEnumerable<EntryPoint> entryPoints, IHierarchyLogic hierarchyLogic)
            : this(doorGroup, componentsManager)
        {
            // doorGroup is dereferenced here, so this constructor needs a non-null group even
            // though the shorter one does not check it.
            if (doorGroup.ElectronicComponents != null
                && doorGroup.ElectronicComponents.Count > 0
                && entryPoints != null)
                        {
                EntryPoints = from ec in this.doorGroup.ElectronicComponents
                              join ep in entryPoints on ec.Id equals ep.ElectronicComponentId into jep
                              from c in jep.DefaultIfEmpty()
                              select new EntryPointItem(this.ComponentsManager, hierarchyLogic, ec, c);
            }
            else
            {
                // With no components or no entry points, an empty list is used, so EntryPoints is
                // never null.
                EntryPoints = new List<EntryPointItem>();
            }
        }

        private void OnIdLinkClicked()
            {
            this.MessengerInstance.Send(new OpenViewWithFocusMessage("DoorGroupsGrid", Id));
        }

        public DoorGroup DoorGroup => this.doorGroup;

        public int LockingplanId => this.doorGroup.LockingplanId;

        public int Id => this.doorGroup.Id;

        public int Code => this.doorGroup.DoorGroupCode;

        public string Name => this.doorGroup.Name;

        public string Description => this.doorGroup.Description;

        public IEnumerable<EntryPointItem> EntryPoints { get; }

        /// <summary>
        /// The command is created on first access and then reused. It can only run when Id is not
        /// 0.
        /// </summary>
        public ICommand IdLinkClicked => idLinkClickedCommand ?? (idLinkClickedCommand = new SafeRelayCommand(OnIdLinkClicked, () => Id != default(int)));
    }
}
