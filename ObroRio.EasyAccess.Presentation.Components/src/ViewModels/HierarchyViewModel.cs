/*
 * Backs an editor for a tree of hierarchy entries belonging to the current locking plan, kept as
 * one flat observable list of item view models that are linked by TreeId and ParentTreeId. A
 * synthetic root node with Id 0, named after the locking plan, heads the list after loading, and
 * top-level items point at its TreeId. Creating, deleting and re-parenting work on that list, and
 * UpdateHierarchyRelations then copies the links into each entity's Parent. Background work runs
 * through the dispatcher service with busy flags and exit blocking, and EndEditAsync saves every
 * change through the unit of work.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Components.Hierarchy;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Components.ViewModels
{
    public class HierarchyViewModel : ViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// Synthetic root, never deleted; it is built with false and no relation callback, unlike
        /// loaded and created items, and is excluded when entity parents are resolved.
        /// </summary>
        private readonly HierarchyEditItemViewModel lockingPlanNode;
        private readonly ICurrentUserManager currentUserManager;
        private readonly IHierarchyManager hierarchyManager;
        private readonly IUnitOfWorkService unitOfWork;
        private readonly IUiServicesFacade uiServicesFacade;
        private readonly IFloorPlansManager floorPlansManager;
        private readonly IPreventExitService preventExitService;
        private HierarchyEditItemViewModel selectedItem;
        /// <summary>
        /// Depth of the selected item below the root, recomputed on every selection change.
        /// </summary>
        private int selectedHierarchyLevel;

        public ObservableCollection<HierarchyEditItemViewModel> Hierarchies { get; private set; }

        public HierarchyEditItemViewModel SelectedItem
        {
            get
            {
                return this.selectedItem;
            }

            set
            {
                this.selectedItem = value;
                // The level must be recomputed before SelectedLevel is raised, or the view would
                // read the previous depth.
                this.ResetSelectedHierarchyLevel();
                this.RaisePropertyChanged(() => this.SelectedItem);
                this.RaisePropertyChanged(() => this.SelectedLevel);
                this.CreateNewNodeCommand.RaiseCanExecuteChanged();
            }
        }

        public int SelectedLevel => this.selectedHierarchyLevel;

        /// <summary>
        /// No per-property errors are reported here; all validation text comes from Error.
        /// </summary>
        public string this[string columnName] => string.Empty;

        public string Error
        {
            // Joins the non-blank error text of each item, one per line; the result is empty when
            // every item is valid.
            get { return string.Join(Environment.NewLine, this.Hierarchies.Where(h => !string.IsNullOrWhiteSpace(h.ErrorInfo.Error)).Select(h =>h.ErrorInfo.Error)); }
        }

        public SafeRelayCommand CreateNewNodeCommand { get; private set; }

        public HierarchyViewModel(
            ICurrentUserManager currentUserManager,
            IHierarchyManager hierarchyManager,
            IUnitOfWorkService unitOfWork,
            IUiServicesFacade uiServicesFacade,
            IFloorPlansManager floorPlansManager,
            IPreventExitService preventExitService)
        {
            this.currentUserManager = currentUserManager;
            this.hierarchyManager = hierarchyManager;
            this.unitOfWork = unitOfWork;
            this.uiServicesFacade = uiServicesFacade;
            this.floorPlansManager = floorPlansManager;
            this.preventExitService = preventExitService;

            var lockingPlanEntity = new Hierarchy
            {
                Id = 0,
                Name = currentUserManager.GetCurrentLockingPlanName()
            };
                
            // The root is built here so that it exists even before loading, but it only joins
            // Hierarchies in OnDataLoaded.
            this.lockingPlanNode = new HierarchyEditItemViewModel(this.hierarchyManager, false, null);
            this.lockingPlanNode.SetEntity(lockingPlanEntity);
           
            this.CreateNewNodeCommand = new SafeRelayCommand(this.CreateNewNodeExecute, this.CreateNodeCanExecute);
        }

        private void CreateNewNodeExecute()
        {
            this.CreateNewSiblingForSelectedNode();
        }

        private bool CreateNodeCanExecute()
        {
            // The command is enabled only when something is selected; it creates a sibling, not a
            // child.
            return this.selectedItem != null;
        }

        public void CreateNewChildOnSelectedNode()
        {
            // With nothing selected, the new item becomes a top-level child of the root.
            var parentTreeId = this.selectedItem?.TreeId ?? this.lockingPlanNode.TreeId;
            CreateNew(parentTreeId);
        }

        public void CreateNewSiblingForSelectedNode()
        {
            // Selecting the root or nothing yields a top-level item, since the root has no
            // meaningful sibling level.
            var parentTreeId = this.lockingPlanNode.TreeId;
            if (this.selectedItem != null && this.selectedItem != this.lockingPlanNode)
            {
                parentTreeId = this.selectedItem.ParentTreeId;
            }

            CreateNew(parentTreeId);
        }

        public void DeleteSelectedHierarchyBranchAsync()
        {
            if (this.selectedItem == null || this.selectedItem == this.lockingPlanNode)
                return;

            // Only leaf items may be deleted; an item that is the parent of any other item is
            // refused with a message.
            if (this.Hierarchies.Any(h => h.ParentTreeId == this.SelectedItem.TreeId))
            {
                this.uiServicesFacade.MessageBoxService.ShowMessage(HierarchyStrings.HierarachyDeleteForbiddenMessage);
                return;
            }

            var messageBoxResult = this.uiServicesFacade.MessageBoxService.ShowMessage(this.CreateDeleteMessage(), HierarchyStrings.HierarchyDeleteCaption, MessageBoxButton.YesNo);
            if (messageBoxResult != MessageBoxResult.Yes)
                return;

            this.DeleteHierarchiesAsync(this.selectedItem.TreeId);
        }

        private string CreateDeleteMessage()
        {
            var entryPoints = this.hierarchyManager.GetEntryPointsForHierarchy(this.selectedItem.Id);
            var floorPlan = this.floorPlansManager.GetFloorPlansForCurrentLockingPlan().FirstOrDefault(fp => fp.HierarchyId == this.selectedItem.Id);

            if (floorPlan != null && this.floorPlansManager.HasFloorplanImage(floorPlan.Id))
            {
                // Four confirmation texts are chosen by two facts: whether a floor plan linked to
                // this hierarchy has an image, and whether entry points reference it.
                return entryPoints.Any() ? HierarchyStrings.HierarchyDeleteConfirmationWithImageAndEntryPoint : HierarchyStrings.HierarchyDeleteConfirmationWithImage;
            }
            else
            {
                return entryPoints.Any() ? HierarchyStrings.HierarchyDeleteConfirmationWithEntrypoint : HierarchyStrings.HierarchyDeleteConfirmation;
            }
        }

        private void DeleteHierarchiesAsync(int treeId)
        {
            this.IsBusy = true;

            // First read all ancestors from the current hierarchy
            this.uiServicesFacade.DispatcherService.RunAsyncAndContinue(() =>
            {
                // The item is looked up again by TreeId inside the background work rather than
                // being captured.
                var toDeleteViewModel = this.Hierarchies.FirstOrDefault(h => h.TreeId == treeId);

                // Collects every item below the target, then adds the selected item itself, so the
                // whole branch is removed.
                var toDeleteViewModels = this.GetAllAncestors(toDeleteViewModel).ToList();
                toDeleteViewModels.Add(this.selectedItem);

                // Exit stays blocked until every removal and delete in the branch has been issued.
                using (preventExitService.StartBlocking())
                {
                    toDeleteViewModels.ForEach(h =>
                    {
                        this.Hierarchies.Remove(h);
                        var entryPoints = this.hierarchyManager.GetEntryPointsForHierarchy(h.Id);
                        foreach (var ep in entryPoints)
                        {
                            // Entry points are detached from the hierarchy before it is deleted,
                            // so they survive without a dangling reference.
                            ep.HierarchyId = null;
                        }

                        this.hierarchyManager.Delete(h.Entity);
                    });
                }
            }, () =>
            {
                this.IsBusy = false;
            }, exception =>
            {
                this.IsBusy = false;
                this.uiServicesFacade.MessageBoxService.ShowMessage(exception.Message);
            });
        }

        private IEnumerable<HierarchyEditItemViewModel> GetAllAncestors(HierarchyEditItemViewModel item)
        {
            var result = new List<HierarchyEditItemViewModel>();
            // Despite the method name, this gathers the direct children of the item and recurses
            // into each, returning all descendants depth first by level; for root > A > B it
            // returns A, then B.
            var ancestors = this.Hierarchies.Where(h => h.ParentTreeId == item.TreeId).ToArray();
            result.AddRange(ancestors);

            foreach (var ancestor in ancestors)
            {
                var newResult = this.GetAllAncestors(ancestor);
                result.AddRange(newResult);
            }

            return result;
        }

        private void CreateNew(int parentTreeId)
        {
            var h = this.hierarchyManager.CreateNew();
            // The entity is registered with the manager before its locking plan and name are set
            // on the same object.
            this.hierarchyManager.InsertOrUpdate(h);
            h.LockingplanId = this.currentUserManager.GetCurrentLockingplanId();
            h.Name = "New";

            var vm = new HierarchyEditItemViewModel(this.hierarchyManager, true, this.UpdateHierarchyRelations);
            vm.SetEntity(h);

            // New items get TreeIds below the current minimum, so they never collide with loaded
            // ones; if the lowest TreeId is 0, the next two new items get -1 and -2.
            vm.TreeId = this.Hierarchies.Min(i => i.TreeId) - 1;
            vm.ParentTreeId = parentTreeId;

            this.Hierarchies.Add(vm);
            // Relations are refreshed right after adding, so the new entity's Parent is set before
            // validation runs and before it is selected.
            this.UpdateHierarchyRelations();
            this.Validate();
            this.SelectedItem = vm;
        }

        public bool Validate()
        {
            var hierarchiesValidated = true;
            foreach (var hierarchy in this.Hierarchies)
            {
                // The &= operator validates every item without stopping early, so each one updates
                // its own error state; an empty list counts as valid.
                hierarchiesValidated &= hierarchy.Validate();
            }

            return hierarchiesValidated;
        }

        public void EndEditAsync(Action<Exception> doneCallback)
        {
            // Uses the shared busy service rather than IsBusy, unlike loading and deleting.
            this.BusyService.IsBusyOn();

            Exception exceptionFromSave = null;

            this.uiServicesFacade.DispatcherService.RunAsyncAndContinue(() =>
                {
                    using (preventExitService.StartBlocking())
                    {
                        this.unitOfWork.SaveChanges();
                    }
                },
                // On Done
                () => this.BusyService.IsBusyOff(),
                // On Error
                exception =>
                {
                    this.BusyService.IsBusyOff();
                    // The error is kept, not rethrown, so that the final continuation can hand it
                    // to the caller.
                    exceptionFromSave = exception;
                },
                () => doneCallback(exceptionFromSave));
        }

        #region Loading Data

        public void LoadDataAsync()
        {
            this.IsBusy = true;

            this.uiServicesFacade.DispatcherService.RunAsyncAndContinue(this.LoadData,
                                                                        this.OnDataLoaded,
                                                                        exception =>
                                                                            {
                                                                                // On failure the list is still rebuilt with only the
                                                                                // root, so the view never shows a missing
                                                                                // collection.
                                                                                this.OnDataLoaded(new HierarchyData { Hierarchies = new Hierarchy[0] });
                                                                                this.IsBusy = false;
                                                                                this.uiServicesFacade.MessageBoxService.ShowMessage(exception.Message);
                                                                            },
                                                                        () =>
                                                                            {
                                                                                this.IsBusy = false;
                                                                            });
        }

        private HierarchyData LoadData()
        {
            var hierarchies = this.hierarchyManager.LoadAllForCurrentLockingPlan();

            return new HierarchyData
                         {
                             Hierarchies = hierarchies.ToArray()
                         };
        }

        private void OnDataLoaded(HierarchyData data)
        {
            // The root always comes first, followed by the loaded entities in the order the
            // manager returned them.
            var result = new List<HierarchyEditItemViewModel> { this.lockingPlanNode };

            foreach (var hierarchy in data.Hierarchies)
            {
                var vm = new HierarchyEditItemViewModel(this.hierarchyManager, true, this.UpdateHierarchyRelations);
                vm.SetEntity(hierarchy);

                result.Add(vm);
            }

            // The collection is replaced rather than cleared, so PropertyChanged must be raised
            // for bindings to pick up the new instance.
            this.Hierarchies = new ObservableCollection<HierarchyEditItemViewModel>(result);
            this.RaisePropertyChanged(() => this.Hierarchies);
        }

        private class HierarchyData
        {
            public Hierarchy[] Hierarchies { get; set; }
        }
        #endregion

        private void UpdateHierarchyRelations()
        {
            foreach (var item in this.Hierarchies)
            {
                // The root is skipped as a parent, so items whose ParentTreeId points at it end up
                // with a null Parent entity.
                var parent = this.Hierarchies.FirstOrDefault(i => i != this.lockingPlanNode && i.TreeId == item.ParentTreeId);
                item.Entity.Parent = parent?.Entity;
            }

            // Revalidates after every relation change, because item rules may depend on the
            // parent.
            this.Validate();
        }

        private void ResetSelectedHierarchyLevel()
        {
            this.selectedHierarchyLevel = 0;
            var vm = this.selectedItem;
            // Counts the steps up to the root: root gives 0, a top-level item 1, a child of it 2.
            // If a parent cannot be found, the walk stops and counts only the steps made so far.
            while (vm != null && vm != this.lockingPlanNode)
            {
                this.selectedHierarchyLevel++;
                vm = this.Hierarchies.FirstOrDefault(h => h.TreeId == vm.ParentTreeId);
            }
        }

        public bool CanAssignHierarchyToNewParent(HierarchyEditItemViewModel toAssignViewModel, HierarchyEditItemViewModel targetViewModel)
        {
            // An item can never be moved under itself, and null on either side is refused.
            if (toAssignViewModel == null || targetViewModel == null || toAssignViewModel == targetViewModel)
                return false;

            var cvm = targetViewModel;
            // Walks up from the target; for root > A > B, moving A under B hits A as B's parent
            // and returns false, which prevents a cycle, while moving B under a top-level C
            // reaches the root and returns true. A broken chain also returns false.
            while (true)
            {
                var parent = this.Hierarchies.FirstOrDefault(h => h.TreeId == cvm.ParentTreeId);
                if (parent == this.lockingPlanNode)
                    return true;

                if (parent == toAssignViewModel || parent == null)
                    return false;

                cvm = parent;
            }
        }
    }
}
