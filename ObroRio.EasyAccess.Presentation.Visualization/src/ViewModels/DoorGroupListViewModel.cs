/*
 * Keeps the list of door groups for the visualization hierarchy chosen elsewhere, and tracks which
 * of them are highlighted or selected. A hierarchy-selected message clears the list and, unless
 * the id is -1, loads the groups through the dispatcher service; on completion the collection is
 * replaced with a new one. Entry-point selection messages mark a group highlighted when one of its
 * electronic components matches the selected entry point's component. Choosing a group is sent out
 * as a message carrying its id.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Components;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Visualization.ViewModels
{
    public class DoorGroupListViewModel : ViewModelBase
    {
        #region Fields
        private readonly IUiServicesFacade uiServices;
        private readonly IComponentsManager componentsManager;
        private int currentHierarchyId;
        /// <summary>
        /// True only while InitializeDoorGroups rebuilds the collection.
        /// </summary>
        private bool isInitializingDoorGroups;
        private DoorGroupVisualizationItem selectedDoorGroup;
        private ObservableCollection<DoorGroupVisualizationItem> doorGroupList;
        /// <summary>
        /// Starts true, so the view shows busy before the first load. Only the load continuation
        /// and the failure handler set it back to false.
        /// </summary>
        private bool isLocalBusy = true;
        #endregion

        #region Properties
        public DoorGroupVisualizationItem SelectedDoorGroup
        {
            get
            {
                return selectedDoorGroup;
            }
            set
            {
                // While the list is being rebuilt, any assignment is dropped. The field keeps its
                // old value and no selection message is sent.
                if (isInitializingDoorGroups)
                {
                    return;
                }
                if (selectedDoorGroup != value)
                {
                    selectedDoorGroup = value;
                    // Other view models learn of the selection through this message. A null
                    // selection is sent as id 0.
                    MessengerInstance.Send(new DoorGroupVisualizationItemSelectionChangedMessage(selectedDoorGroup == null ? 0:selectedDoorGroup.Id));
                    RaisePropertyChanged(() => SelectedDoorGroup);
                }
            }
        }

        public ObservableCollection<DoorGroupVisualizationItem> DoorGroupList
        {

            // Created lazily, so the message handlers can clear or iterate it before any load.
            // InitializeDoorGroups later replaces it with a new instance instead of refilling it.
            get { return doorGroupList ?? (doorGroupList = new ObservableCollection<DoorGroupVisualizationItem>()); }
        }

        public bool IsLocalBusy
        {
            get { return isLocalBusy; }

            private set
            {
                if (isLocalBusy != value)
                {
                    isLocalBusy = value;
                    RaisePropertyChanged(() => IsLocalBusy);
                }
            }
        }
        #endregion

        #region Constructors
        public DoorGroupListViewModel(IComponentsManager componentsManager, IUiServicesFacade uiServices)
        {
            
            if (componentsManager == null)
            {
                throw new ArgumentNullException("componentsManager");
            }
            if (uiServices == null)
            {
                throw new ArgumentNullException("uiServices");
            }
            this.componentsManager = componentsManager;
            this.uiServices = uiServices;

            // Both reactions are message-driven: a hierarchy selection triggers a reload, and an
            // entry-point selection recomputes the highlights.
            MessengerInstance.Register<VisualizationHierarchySelectedMessage>(this,InitializeViewModel);
            MessengerInstance.Register<EntryPointVisualizationItemSelectionChangedMessage>(this, UpdateHiglightedDoorGroups);
        }
        #endregion

        #region MessageHandlers
        private void InitializeViewModel(VisualizationHierarchySelectedMessage message)
        {
            currentHierarchyId = message.HierarchyId;
            DoorGroupList.Clear();
            // An id of -1 leaves the list empty and starts no load, so IsLocalBusy keeps its
            // current value.
            if (currentHierarchyId != -1)
            {
                LoadDetailsAsync();
            }
        }

        private void UpdateHiglightedDoorGroups(EntryPointVisualizationItemSelectionChangedMessage entryPointMessage)
        {
            var entryPointId = entryPointMessage.SelectedEntryPointId;
            var electronicComponentId = entryPointMessage.SelectedEntryPointElectronicComponentId;
            foreach (var doorGroup in DoorGroupList)
            {
                bool highlight = false;
                // With no components or no component id, highlight stays false. Example: a group
                // whose components have ids 3 and 7, with selected id 7, gets highlight true.
                if(doorGroup.ElectronicComponents != null && electronicComponentId != null)
                foreach (var electronicComponent in doorGroup.ElectronicComponents)
                {
                    if (electronicComponent.Id == electronicComponentId)
                    {
                        highlight = true;
                        break;
                    }
                }
                // Assigned for every group, so groups highlighted by an earlier selection are
                // cleared.
                doorGroup.IsHighlighted = highlight;
            }
        }
        #endregion

        #region  PrivateMethods
        protected void LoadDetailsAsync()
        {
            IsLocalBusy = true;
            // LoadData is handed to RunAsyncAndContinue along with a success continuation, and
            // OnLoadDetailFailed as the failure handler. The continuation clears the busy flag
            // before building the list.
            uiServices.DispatcherService.RunAsyncAndContinue(LoadData, data =>
            {
                IsLocalBusy = false;
                InitializeDoorGroups(data);
            }, OnLoadDetailFailed, null, null);
        }

        private void InitializeDoorGroups(IEnumerable<Data.Model.Components.DoorGroup> data)
        {
            // The guard is raised before the collection is swapped and lowered only after the
            // change notification. Selection writes caused by bindings reacting to the new list
            // are therefore ignored.
            isInitializingDoorGroups = true;
            IList<DoorGroupVisualizationItem> doorGroups = new List<DoorGroupVisualizationItem>();
            foreach(var doorGroup in data)
            {
                doorGroups.Add(new DoorGroupVisualizationItem(doorGroup));
            }
            // The field is replaced rather than refilled, so the notification below is what makes
            // bindings pick up the new collection.
            doorGroupList = new ObservableCollection<DoorGroupVisualizationItem>(doorGroups);
            RaisePropertyChanged(() => DoorGroupList);
            isInitializingDoorGroups = false;
        }
        
        private IEnumerable<Data.Model.Components.DoorGroup> LoadData()
        {
            // currentHierarchyId is read when this runs, not when the load was started.
            return componentsManager.GetRelativeDoorGroupsForHierarchy(currentHierarchyId,true);
        }

        protected void OnLoadDetailFailed(Exception e)
        {
            IsLocalBusy = false;
            // The exception itself is not inspected. The user sees a generic load-failed info bar,
            // and the list keeps whatever it held.
            MessengerInstance.Send(OpenInfoBarMessage.CreateError(ComponentsStrings.DoorGroupsLoadFailed)); 
            return;
        }
        #endregion
    }
}
