/*
 * Presents the current locking plan's hierarchy as one flat, observable list of node view models,
 * from which the view builds a tree by matching each node's ParentTreeId to another node's TreeId.
 * A root node made from the locking plan name is always first in the list. The list is loaded in
 * the background at construction, and then the root is selected. Changing the selection saves or
 * reverts the previous node's name edit and broadcasts the new selection. Create and delete each
 * run in their own editing scope and save through its unit of work; the list is changed only after
 * a successful save. Messages from elsewhere clear the selection's pending edit, highlight the
 * nodes linked to a door group, or lock navigation while editing.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;

using DevExpress.Data;
using GalaSoft.MvvmLight.Command;
using ObroRio.EasyAccess.Common.Core.LifeTimeScope;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Visualization;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.DataLayer;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.Utils;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Visualization.ViewModels
{
    public class HierarchyTreeViewModel
        : ViewModelBase
    {
        /// <summary>
        /// Shared depth limit. HierarchyPassLevel allows fewer than this many ancestors, and
        /// IsNewChildAllowed refuses a parent at this level or deeper.
        /// </summary>
        private const int MaxHierarchyLevel = 4;

        /// <summary>
        /// Root node built with Id 0 and not editable; it is never deleted and is skipped when
        /// parents are matched in UpdateHierarchyRelations.
        /// </summary>
        private readonly HierarchyVisualizationItemViewModel lockingPlanNode;
        private readonly IHierarchyManager hierarchyManager;
        private readonly IUiServicesFacade uiServicesFacade;
        private readonly ICurrentUserManager currentUserManager;
        private readonly IFloorPlansManager floorPlansManager;
        private readonly ILogger logger;
        private readonly IEditingScopeProvider scopeProvider;

        /// <summary>
        /// Fixed once at construction; it gates all three commands and the editability of the node
        /// view models that are loaded.
        /// </summary>
        private readonly bool isEditable;

        private HierarchyVisualizationItemViewModel selectedItem;
        /// <summary>
        /// Starts true so the view shows busy until the first load in the constructor has finished
        /// or failed.
        /// </summary>
        private bool isLocalBusy = true;
        private bool isHierarchyEnabled = true;
        /// <summary>
        /// Null until the first load's continuation runs, so code that iterates Hierarchies must
        /// not run before then.
        /// </summary>
        private ObservableCollection<HierarchyVisualizationItemViewModel> hierarchies;


        public HierarchyTreeViewModel(
            IEditingScopeProvider scopeProvider,
            IHierarchyManager hierarchyManager,
            ICurrentUserManager currentUserManager,
            IUiServicesFacade uiServicesFacade, IFloorPlansManager floorPlansManager, ILogger logger)
        {
            this.scopeProvider = scopeProvider;
            this.hierarchyManager = hierarchyManager;
            this.currentUserManager = currentUserManager;
            this.uiServicesFacade = uiServicesFacade;
            this.floorPlansManager = floorPlansManager;
            this.logger = logger;

            // The root node's entity is never stored; it only carries the locking plan name for
            // display.
            lockingPlanNode = new HierarchyVisualizationItemViewModel(this.hierarchyManager, this.scopeProvider, uiServicesFacade, floorPlansManager, new Hierarchy { Id = 0, Name = currentUserManager.GetCurrentLockingPlanName() }, false, this.logger);

            this.isEditable = this.currentUserManager.CanExecute(14001);

            // Can-execute checks only the permission, not the selection; the execute methods fall
            // back to the root node when nothing is selected.
            this.CreateNewSiblingForSelectedNodeCommand = new SafeRelayCommand(this.CreateNewSiblingForSelectedNodeExecute, () => this.IsEditable);
            this.CreateNewChildForSelectedNodeCommand = new SafeRelayCommand(this.CreateNewChildForSelectedNodeExecute, () => this.IsEditable);
            this.DeleteSelectedHierarchyBranchCommand = new SafeRelayCommand(this.DeleteSelectedHierarchyBranchExecute, () => this.IsEditable);
            
            this.MessengerInstance.Register<MainViewDiscardChangesMessage>(this, this.OnMainViewDiscardChanges);
            this.MessengerInstance.Register<DoorGroupVisualizationItemSelectionChangedMessage>(this, this.DoorGroupVisualizationItemSelectionChanged);
            this.MessengerInstance.Register<DisableVisualizationHierarchyMessage>(this, this.DisableHierarchyNavigation);
            
            // Runs in the background. The constructor returns before Hierarchies and SelectedItem
            // are set.
            LoadDetailsAsync();
        }


        public ICommand CreateNewSiblingForSelectedNodeCommand { get; private set; }

        public ICommand CreateNewChildForSelectedNodeCommand { get; private set; }

        public ICommand DeleteSelectedHierarchyBranchCommand { get; private set; }

        public bool IsLocalBusy
        {
            get { return isLocalBusy; }
            private set
            {
                // Skipping equal values avoids change notifications when load callbacks set the
                // same value again.
                if (this.isLocalBusy == value)
                {
                    return;
                }

                this.isLocalBusy = value;
                RaisePropertyChanged(() => IsLocalBusy);
            }
        }

        public bool IsEditable
        {
            get { return isEditable; }
        }

        public bool IsHierarchyEnabled
        {
            get { return this.isHierarchyEnabled; }
            // Raises the notification on every set, even when the value is unchanged.
            set 
            {
                this.isHierarchyEnabled = value;
                this.RaisePropertyChanged(() => this.IsHierarchyEnabled);
            }
        }

        public ObservableCollection<HierarchyVisualizationItemViewModel> Hierarchies
        {
            get { return hierarchies; }
        }

        public HierarchyVisualizationItemViewModel SelectedItem
        {
            get
            {
                return this.selectedItem;
            }

            set
            {
                // Runs before the field changes so the old node's pending edit is saved or
                // reverted and it is deselected. This also happens when the same item is assigned
                // again.
                this.OnSelectedItemChanging();
                this.selectedItem = value;

                // Assigning null clears the selection without sending a selection message or
                // clearing highlights.
                if (this.selectedItem == null)
                {
                    return;
                }

                this.selectedItem.IsSelected = true;
                // Called without ids, so every door group highlight is cleared when the selection
                // changes.
                this.UpdateHilightedHierarchyItems();
                
                // top lockingplan node starts with -1
                var selectedHierarchy = this.selectedItem.Id != 0 || this.selectedItem.ParentTreeId == 0 ? this.selectedItem.Id : -1;
                this.MessengerInstance.Send(new VisualizationHierarchySelectedMessage(selectedHierarchy));
                this.RaisePropertyChanged(() => this.SelectedItem);
            }
        }

        private void DisableHierarchyNavigation(DisableVisualizationHierarchyMessage msg)
        {
            // Navigation is disabled only while the visualization is in edit mode; every other
            // mode enables it.
            this.IsHierarchyEnabled = msg.Mode != Presentation.Common.Visualization.VisualizationMode.EditMode;
        }

        private void DoorGroupVisualizationItemSelectionChanged(DoorGroupVisualizationItemSelectionChangedMessage message)
        {
            this.LoadHierarchyIdsAsync(message.SelectedDoorGroupId);
        }

        /// <summary>
        /// A null list clears every highlight; otherwise a node is highlighted when its Id is in
        /// the list.
        /// </summary>
        private void UpdateHilightedHierarchyItems(IEnumerable<int> hierarchyIdList = null)
        {
            foreach (var hierachyVm in this.Hierarchies)
            {
                hierachyVm.IsHighlighted = hierarchyIdList != null && hierarchyIdList.Contains(hierachyVm.Id);
            }
        }

        private void OnSelectedItemChanging()
        {
            if (this.selectedItem == null)
            {
                return;
            }

            // Only a node that is editable and in name-edit mode is saved; any other node is
            // simply deselected.
            if (this.selectedItem.IsEditable && this.selectedItem.IsNameEditable)
            {
                // if something changed saving data to database and let database validate it
                if (!this.selectedItem.SaveChanges())
                {                    
                    // A failed save reloads the stored entity by Id so the rejected edit is
                    // dropped from the node.
                    var hierarchy = this.hierarchyManager.GetHierarchy(this.selectedItem.Id);
                    this.selectedItem.SetEntity(hierarchy);
                }
            }

            this.selectedItem.IsNameEditable = false;
            this.selectedItem.IsSelected = false;
        }

        private void LoadDetailsAsync()
        {
            // LoadData runs in the background; the continuation and the failure handler then
            // update the view model's state.
            this.uiServicesFacade.DispatcherService.RunAsyncAndContinue(
                this.LoadData,
                data =>
                {
                    IsLocalBusy = false;
                    this.InitializeHierarchies(data);
                    // The root is always first after InitializeHierarchies, so First never meets
                    // an empty list here.
                    this.SelectedItem = this.Hierarchies.First();
                },
                this.OnLoadDetailFailed,
                null);
        }

        private void LoadHierarchyIdsAsync(int doorGroupId)
        {
            // Busy is set again for each door group change and cleared in both the success and the
            // failure callback.
            this.IsLocalBusy = true;
            this.uiServicesFacade.DispatcherService.RunAsyncAndContinue(
                () => this.LoadHierarchyIds(doorGroupId),
                data =>
                {
                    this.IsLocalBusy = false;
                    this.UpdateHilightedHierarchyItems(data);
                },
                this.OnLoadDetailFailed,
                null);
        }

        private void DeleteSelectedHierarchyBranchExecute()
        {
            this.DeleteSelectedHierarchyBranch();
        }

        private void CreateNewChildForSelectedNodeExecute()
        {
            this.CreateNewChildOnSelectedNode();
        }

        private void CreateNewSiblingForSelectedNodeExecute()
        {
            this.CreateNewSiblingForSelectedNode();
        }

        private void InitializeHierarchies(IEnumerable<Hierarchy> hierarchyList)
        {
            // The root goes in first, so list order places it at index 0 ahead of the loaded
            // nodes.
            var viewModelItemList = new List<HierarchyVisualizationItemViewModel> { this.lockingPlanNode };
            viewModelItemList.AddRange(
                hierarchyList.Select(
                    (hierarchy) => new HierarchyVisualizationItemViewModel(
                        this.hierarchyManager, this.scopeProvider, this.uiServicesFacade, this.floorPlansManager, hierarchy, this.IsEditable, this.logger)));

            // The field is replaced as a whole and has no setter, so the notification is raised by
            // hand to rebind the view.
            this.hierarchies = new ObservableCollection<HierarchyVisualizationItemViewModel>(viewModelItemList);
            this.RaisePropertyChanged(() => this.Hierarchies);
        }

        private IEnumerable<Hierarchy> LoadData()
        {
            return this.hierarchyManager.LoadCompleteTreeForCurrentLockingPlan();
        }

        private IEnumerable<int> LoadHierarchyIds(int doorGroupId)
        {
            return this.hierarchyManager.GetHierarchyIdListOfEntryPointsOfDoorGroup(doorGroupId);
        }

        /// <summary>
        /// Shared by both background loads. It clears the busy flag and shows the same error in the
        /// info bar.
        /// </summary>
        private void OnLoadDetailFailed(System.Exception e)
        {
            IsLocalBusy = false;
            this.MessengerInstance.Send(OpenInfoBarMessage.CreateError(VisualizationStrings.HierarchiesLoadFailed));
        }

        public void UpdateHierarchyRelations()
        {
            foreach (var hierarchyVisualizationItemViewModel in this.Hierarchies)
            {
                var thisViewModel = hierarchyVisualizationItemViewModel;
                // The root is excluded, so top-level nodes find no parent and get a null Parent
                // and a ParentId of 0.
                var parentViewModel = this.Hierarchies.FirstOrDefault(i => i != this.lockingPlanNode && i.TreeId == thisViewModel.ParentTreeId);

                thisViewModel.Entity.Parent = parentViewModel?.Entity;
                thisViewModel.Entity.ParentId = parentViewModel?.Entity.Id ?? 0;
            }
        }

        public bool Validate()
        {
            // Uses the non-short-circuit & so every node is validated and collects its own errors
            // even after one fails; an empty list yields true.
            return this.Hierarchies.Aggregate(
                true,
                (current, hierarchyItem) => current & hierarchyItem.Validate());
        }

        public void ShowErrorDialog()
        {
            var sb = new StringBuilder();
            // Errors are joined with no separator, and each node's error stack is cleared once it
            // has been read.
            foreach (var hierarchyItem in this.Hierarchies)
            {
                sb.Append(hierarchyItem.ErrorInfo.Error);
                hierarchyItem.ClearErrorStack();
            }

            this.uiServicesFacade.MessageBoxService.ShowMessage(sb.ToString(), VisualizationStrings.ChangeWasUnacceptable, MessageBoxButton.OK);
        }

        /// <summary>
        /// Walks up from the target through ParentTreeId. Reaching the root allows the move;
        /// meeting the node being moved (a cycle) or a missing parent refuses it.
        /// </summary>
        public bool CanAssignHierarchyToNewParent(HierarchyVisualizationItemViewModel toAssignViewModel, HierarchyVisualizationItemViewModel targetViewModel)
        {
            if (toAssignViewModel == null || targetViewModel == null || toAssignViewModel == targetViewModel)
            {
                return false;
            }

            var cvm = targetViewModel;
            // Example: with Root > A > B > C, moving A under C goes from C to B, then B's parent
            // is A, so the result is false.
            while (true)
            {
                var parentViewModel = this.Hierarchies.FirstOrDefault(h => h.TreeId == cvm.ParentTreeId);
                if (parentViewModel == this.lockingPlanNode)
                {
                    return true;
                }

                if (parentViewModel == toAssignViewModel || parentViewModel == null)
                {
                    return false;
                }

                cvm = parentViewModel;
            }
        }

        public void CreateNewChildOnSelectedNode()
        {
            // With no selection the new node goes directly under the root.
            var parentTreeId = this.selectedItem == null ? this.lockingPlanNode.TreeId : this.selectedItem.TreeId;
            this.CreateNew(parentTreeId);
        }

        public void CreateNewSiblingForSelectedNode()
        {
            // Selecting the root, or nothing, creates a top-level node, because the root has no
            // siblings.
            var parentTreeId = this.lockingPlanNode.TreeId;
            if (this.selectedItem != null && this.selectedItem != this.lockingPlanNode)
            {
                parentTreeId = this.selectedItem.ParentTreeId;
            }

            this.CreateNew(parentTreeId);
        }

        public void DeleteSelectedHierarchyBranch()
        {
            if (this.selectedItem == null || this.selectedItem == this.lockingPlanNode)
            {
                return;
            }

            // Only a leaf can be deleted; a node with children is refused with a message before
            // any confirmation.
            var hasChild = this.Hierarchies.Any(h => h.ParentTreeId == this.SelectedItem.TreeId);
            if (hasChild)
            {
                this.uiServicesFacade.MessageBoxService.ShowMessage(EasyAccess.Common.Localization.Presentation.Components.Hierarchy.HierarchyStrings.HierarachyDeleteForbiddenMessage);
                return;
            }

            var deleteMessage = this.CreateDeleteMessage();
            var res = this.uiServicesFacade.MessageBoxService.ShowMessage(
                deleteMessage,
                EasyAccess.Common.Localization.Presentation.Components.Hierarchy.HierarchyStrings.HierarchyDeleteCaption,
                MessageBoxButton.YesNo);
            if (res != MessageBoxResult.Yes)
            {
                return;
            }

            // Looked up before deleting, so the parent can be selected afterwards; First throws if
            // no node has the selected node's ParentTreeId.
            var parentOfClickedItem = this.Hierarchies.First(h => h.TreeId == this.SelectedItem.ParentTreeId);
            // Because nodes with children were refused above, the descendant walk finds none and
            // only the selected node is deleted. Descendants, when found, come before the node
            // itself.
            var ancestorList = this.GetAllAncestors(this.selectedItem).ToList();
            ancestorList.Add(this.selectedItem);
            // Each node is deleted in its own scope and save, and failures are caught per node, so
            // the loop goes on after one fails.
            ancestorList.ForEach(this.DeleteFromHierarchy);
            this.SelectedItem = parentOfClickedItem;
        }

        /// <summary>
        /// Counts the ancestors of an entity by walking ParentId through the loaded nodes'
        /// entities. It returns true while fewer than MaxHierarchyLevel are found.
        /// </summary>
        public bool HierarchyPassLevel(Hierarchy passInHierarchy)
        {
            int level = 0;
            var parentId = passInHierarchy.ParentId ?? 0;
            // Example: an entity whose parent is a top-level node ends at level 1. A ParentId not
            // found among the loaded nodes still counts one step and ends the walk.
            while (parentId != 0)
            {
                var parentHierarchyPassIn = this.Hierarchies.FirstOrDefault(hp => hp.Entity.Id == parentId);
                if (parentHierarchyPassIn != null)
                {
                    var parentHierarchy = parentHierarchyPassIn.Entity;
                    parentId = parentHierarchy.ParentId ?? 0;
                }
                else
                {
                    parentId = 0;
                }

                level++;
            }

            return level < MaxHierarchyLevel;
        }

        /// <summary>
        /// Picks one of four confirmation texts from two flags: whether entry points are assigned,
        /// and whether a floor plan linked to this node has an image.
        /// </summary>
        private string CreateDeleteMessage()
        {
            bool hasAssignedEntryPoint = this.hierarchyManager.GetEntryPointsForHierarchy(this.selectedItem.Id).Any();
            var assignedFloorplan = this.floorPlansManager.GetFloorPlansForCurrentLockingPlan().FirstOrDefault(fp => fp.HierarchyId == this.selectedItem.Id);
            // A linked floor plan without an image counts as no floor plan.
            bool hasAssignedFloorplan = assignedFloorplan != null && this.floorPlansManager.HasFloorplanImage(assignedFloorplan.Id);

            var deleteMessage = hasAssignedFloorplan ? (hasAssignedEntryPoint ? EasyAccess.Common.Localization.Presentation.Components.Hierarchy.HierarchyStrings.HierarchyDeleteConfirmationWithImageAndEntryPoint : EasyAccess.Common.Localization.Presentation.Components.Hierarchy.HierarchyStrings.HierarchyDeleteConfirmationWithImage)
                                                          : (hasAssignedEntryPoint ? EasyAccess.Common.Localization.Presentation.Components.Hierarchy.HierarchyStrings.HierarchyDeleteConfirmationWithEntrypoint : EasyAccess.Common.Localization.Presentation.Components.Hierarchy.HierarchyStrings.HierarchyDeleteConfirmation);
            return deleteMessage;
        }

        /// <summary>
        /// Collects all descendants, not ancestors. Example: children B and C, where B has child D,
        /// gives [B, C, D].
        /// </summary>
        private IEnumerable<HierarchyVisualizationItemViewModel> GetAllAncestors(HierarchyVisualizationItemViewModel item)
        {
            var ancestorList = new List<HierarchyVisualizationItemViewModel>();
            var directAncestors = this.Hierarchies.Where(h => h.ParentTreeId == item.TreeId).ToArray();
            ancestorList.AddRange(directAncestors);
            foreach (var ancestors in directAncestors.Select(GetAllAncestors))
            {
                ancestorList.AddRange(ancestors);
            }

            return ancestorList;
        }

        /// <summary>
        /// Shows its own message box when refusing, so callers only need to return.
        /// </summary>
        private bool IsNewChildAllowed(int parentTreeId)
        {
            Hierarchy parentHierarchy = this.hierarchyManager.GetHierarchy(parentTreeId);
            var level = 1;
            // Levels are counted from the store, starting at 1 for the parent itself. Example: a
            // parent two steps below a top-level node gives level 3, so a child is allowed; a
            // parent at level 4 is refused and the message reports 5. The plan's root (tree id 0)
            // is not stored, so a new top-level node counts from level 1 too.
            while (parentHierarchy?.ParentId != null)
            {
                parentHierarchy = this.hierarchyManager.GetHierarchy((int)parentHierarchy.ParentId);
                level++;
            }

            if (level >= MaxHierarchyLevel)
            {
                // The arguments are the maximum level, the default node name and the level the new
                // node would have.
                var message = string.Format(ErrorMessages.HierarchyLevelError, MaxHierarchyLevel, VisualizationStrings.NewNodeDefaultName, level + 1);
                this.uiServicesFacade.MessageBoxService.ShowMessage(message, VisualizationStrings.AddNewHierarchyErrorCaption, MessageBoxButton.OK);

                return false;
            }

            return true;
        }

        private void CreateNew(int parentTreeId)
        {
            // The depth check comes before validation, so an over-deep request shows only the
            // level message.
            if (!this.IsNewChildAllowed(parentTreeId))
            {
                return;
            }

            // Every loaded node must validate before a node is added, so pending invalid edits
            // block creation.
            if (this.Validate())
            {
                this.AddToHierarchy(parentTreeId);
                return;
            }

            this.ShowErrorDialog();
            // Throws if nothing is selected; ShowErrorDialog has already cleared every node's
            // errors.
            this.SelectedItem.ClearErrorStack();
        }

        private void AddToHierarchy(int parentTreeId)
        {
            try
            {
                // The manager and unit of work are resolved from this scope so the insert and the
                // save share one context. The scope is disposed before any catch block runs.
                using (this.scopeProvider.BeginWorkingScope())
                {
                    var unitOfWorkService = this.scopeProvider.Resolve<IUnitOfWorkService>();
                    var currentHierarchyManager = this.scopeProvider.Resolve<IHierarchyManager>();

                    var newHierarchy = currentHierarchyManager.CreateNew();
                    currentHierarchyManager.InsertOrUpdate(newHierarchy);

                    // Fields are set after registration but before Validate and SaveChanges, which
                    // therefore see the final values.
                    newHierarchy.LockingplanId = this.currentUserManager.GetCurrentLockingplanId();
                    newHierarchy.Name = VisualizationStrings.NewNodeDefaultName;
                    // The plan's root (tree id 0) is no stored node: a top-level node has no parent.
                    newHierarchy.ParentId = parentTreeId == 0 ? (int?)null : parentTreeId;

                    var result = currentHierarchyManager.Validate(newHierarchy);
                    if (result.IsValid)
                    {
                        unitOfWorkService.SaveChanges();

                        // Wrapped with the long-lived manager and always editable, whatever the
                        // user's permission.
                        var hierarchyViewModel = new HierarchyVisualizationItemViewModel(this.hierarchyManager, this.scopeProvider, this.uiServicesFacade, this.floorPlansManager, newHierarchy, true, this.logger);
                        this.Hierarchies.Add(hierarchyViewModel);

                        // Rebuilds the Parent links of every entity so the new node is attached to
                        // its parent's entity.
                        this.UpdateHierarchyRelations();

                        // Selecting the new node saves the previous node's edit and sends the
                        // selection message for the new one.
                        this.SelectedItem = hierarchyViewModel;
                    }
                    else
                    {
                        this.ShowErrorDialog();
                        this.SelectedItem.ClearErrorStack();
                    }
                }
            }
            catch (System.Data.Entity.Infrastructure.DbUpdateConcurrencyException e)
            {
                // A concurrency conflict gets its own warning; any other failure shows the generic
                // add-error text. Both are logged.
                this.uiServicesFacade.MessageBoxService.ShowMessage(VisualizationStrings.ConcurrencyWarningMessage);
                this.logger.Error(e, "DbUpdateConcurrencyException happend.");
            }
            catch (System.Exception ex)
            {
                this.uiServicesFacade.MessageBoxService.ShowMessage(VisualizationStrings.AddNewHierarchyErrorCaption);
                this.logger.Error(ex, "Hierarchy save error.");
            }
        }

        private void DeleteFromHierarchy(HierarchyVisualizationItemViewModel hierarchy)
        {
            try
            {
                using (this.scopeProvider.BeginWorkingScope())
                {
                    var unitOfWorkService = this.scopeProvider.Resolve<IUnitOfWorkService>();
                    var currentHierarchyManager = this.scopeProvider.Resolve<IHierarchyManager>();

                    // The entity is loaded again inside the new scope so the delete is tracked by
                    // this scope's unit of work.
                    var currentHierarchy = currentHierarchyManager.GetHierarchy(hierarchy.Id);

                    // unassign entrypoints
                    var currentEntryPointManager = this.scopeProvider.Resolve<IEntryPointsManager>();
                    var entryPoints = currentHierarchyManager.GetEntryPointsForHierarchy(currentHierarchy.Id);
                    // Entry points are detached first so none are left pointing at the deleted
                    // node; the updates are saved together with the delete.
                    foreach (var entryPoint in entryPoints)
                    {
                        entryPoint.HierarchyId = null;
                        currentEntryPointManager.InsertOrUpdateEntryPoint(entryPoint);
                    }

                    var result = currentHierarchyManager.Validate(currentHierarchy);
                    if (result.IsValid)
                    {
                        currentHierarchyManager.Delete(currentHierarchy);
                        unitOfWorkService.SaveChanges();

                        // The node leaves the list only after the save succeeds, so a failed
                        // delete keeps it visible.
                        this.Hierarchies.Remove(hierarchy);
                    }
                    else
                    {
                        this.ShowErrorDialog();
                        this.SelectedItem.ClearErrorStack();
                    }
                }
            }
            catch (System.Data.Entity.Infrastructure.DbUpdateConcurrencyException e)
            {
                // Caught here so one failed node does not stop the other deletions in the ForEach
                // of DeleteSelectedHierarchyBranch.
                this.uiServicesFacade.MessageBoxService.ShowMessage(VisualizationStrings.ConcurrencyWarningMessage);
                this.logger.Error(e, "DbUpdateConcurrencyException happend.");
            }
            catch (System.Exception ex)
            {
                this.uiServicesFacade.MessageBoxService.ShowMessage(VisualizationStrings.DeleteNodeErrorMessage);
                this.logger.Error(ex, "Hierarchy save error.");
            }
        }

        private void OnMainViewDiscardChanges(MainViewDiscardChangesMessage message)
        {
            // Assigning the current item to itself runs the setter in full: it saves or reverts
            // the pending name edit, leaves edit mode, and sends the selection again. With no
            // selection, it does nothing.
            var item = this.SelectedItem;
            this.SelectedItem = item;
        }
    }
}
