/*
 * Wraps one Hierarchy entity as an editable node of a tree-shaped visualization and exposes its
 * ids, name and selection, highlight and edit flags for data binding. Saving validates the node
 * first and then marks the entity as added or modified in the caller's unit of work. The floor
 * plan commands each open their own working scope, resolve managers and a unit of work from it,
 * save, and then report the outcome through messenger messages. Entry points dropped onto the
 * node's drop list are forwarded as a message naming the entry point and this node.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Data.Entity.Infrastructure;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using ObroRio.EasyAccess.Common.Core.Attributes;
using ObroRio.EasyAccess.Common.Core.LifeTimeScope;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
using ObroRio.EasyAccess.Common.Localization.Presentation.Visualization;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Helpers;
using ObroRio.EasyAccess.Data.Model.Visualization;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Visualization.ViewModels.Common;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Visualization.ViewModels
{
    /// <summary>
    /// Children holds nested nodes of the same type, so a whole tree can be built from these items.
    /// </summary>
    public class HierarchyVisualizationItemViewModel : EditableVisualizationItemViewModel<Hierarchy>
    {

        /// <summary>
        /// Used only for the checks in OnDeleteFloorPlan that run before a working scope is opened;
        /// the floor plan methods resolve their own manager inside the scope.
        /// </summary>
        private readonly IFloorPlansManager floorPlansManager;
        private readonly IUiServicesFacade uiServices;
        private readonly ILogger logger;

        private ICommand addFloorPlanCommand;        
        private ICommand deleteFloorPlanCommand;
        /// <summary>
        /// Zero here means the node has no parent, matching the null ParentId of the entity.
        /// </summary>
        private int parentTreeId;
        private bool isEditable;
        private bool isSelected;
        private bool isHighlighted;
        private bool isNameEditable;

        /// <summary>
        /// Drop target for entry points; every change to it is handled by
        /// AssignmentEntryPointDDPList_CollectionChanged.
        /// </summary>
        private ObservableCollection<DragDropPackage> assignmentEntryPointDDPList;

        public HierarchyVisualizationItemViewModel(
            IEntityValidator<Hierarchy, int> validator, 
            IEditingScopeProvider scopeProvider, 
            IUiServicesFacade uiServices,
            IFloorPlansManager floorPlansManager,
            Hierarchy entity, 
            bool isEditable, 
            ILogger logger)
            : base(scopeProvider, validator, uiServices)
        {
           this.floorPlansManager = floorPlansManager;
           this.uiServices = uiServices;
           // SetEntity runs before isEditable is assigned, so the field is still false at this
           // point; OnSetEntity writes parentTreeId directly and is not affected by the editable
           // guard.
           SetEntity(entity);
           this.isEditable = isEditable; 
           this.logger = logger;
           InitializeAssignmentEntryPoints();
        }


        protected override void OnSaveChanges(IUnitOfWorkService unitOfWorkService)
        {
            // Old errors are cleared first so that only this validation run decides IsValid.
            ErrorStack.Clear();
            Validate();
        
            // If validation fails, nothing is passed on to the unit of work and the entity's state
            // is left unchanged.
            if (IsValid)
            {          
                base.OnSaveChanges(unitOfWorkService);
 
                // A parent id of 0 comes from the parentTreeId convention and is stored as null,
                // so a root node is saved without a parent reference.
                if (Entity.ParentId == 0)
                {
                    Entity.ParentId = null;
                }

                // Id 0 means the entity has not been stored yet. A new child with Id 0 is marked
                // Added, and a loaded node with Id 12 is marked Modified.
                if (Entity.Id != 0)
                {
                    unitOfWorkService.SetEntityState(Entity, System.Data.Entity.EntityState.Modified);
                }
                else
                {
                    unitOfWorkService.SetEntityState(Entity, System.Data.Entity.EntityState.Added);
                }
            }
        }

        public void ClearErrorStack()
        {
            ErrorStack.Clear();
        }


        /// <summary>
        /// Set from the entity's Id in OnSetEntity, so it stays 0 for a node that has not been
        /// saved.
        /// </summary>
        [NoRaisePropertyChangeOnValidate]
        public int TreeId
        {
            get;
            set;
        }

        [NoRaisePropertyChangeOnValidate]
        public int ParentTreeId
        {
            get
            {
                return parentTreeId;
            }
            set
            {
                // Writes are ignored without a change notification when the node is not editable.
                if(!IsEditable)
                {
                    return;
                }
                parentTreeId = value;
                RaisePropertyChanged(() => ParentTreeId);
            }
        }

        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                isSelected = value;
                RaisePropertyChanged(() => IsSelected);
                // IsFloorplanCommandsVisible depends on IsSelected, so bindings are told to
                // re-read it as well.
                RaisePropertyChanged(() => IsFloorplanCommandsVisible);
            }
        }

        public bool IsHighlighted
        {
            get
            {
                return isHighlighted;
            }
            set
            {
                // Unlike IsSelected, this notifies only when the value actually changes.
                if(isHighlighted != value)
                {
                    isHighlighted = value;
                    RaisePropertyChanged(() => IsHighlighted);
                }
             
            }
        }

        public bool IsFloorplanCommandsVisible
        {
            get
            {
                return IsSelected && IsEditable;
            }
        }

        public bool IsEditable
        {
            get
            {
                return isEditable;
            }
            private set
            {
                isEditable = value;
                RaisePropertyChanged(() => IsEditable);
            }
        }


        public bool IsNameEditable
        {
            get
            {
                return isNameEditable;
            }
            set
            {
                isNameEditable = value; 
                RaisePropertyChanged(() => IsNameEditable);
                // Name is raised too so that bindings refresh the name display when the edit mode
                // switches.
                RaisePropertyChanged(() => Name);
            }
        }

        public ObservableCollection<HierarchyVisualizationItemViewModel> Children
        {
            get;
            set;
        }


        public ICommand AddFloorPlanCommand
        {
            get
            {
                // Created on first access and cached, so the view always binds to the same command
                // instance.
                return addFloorPlanCommand ?? (addFloorPlanCommand = new SafeRelayCommand(OnAddFloorPlan, logger));
            }
        }


        private void OnAddFloorPlan()
        {
            // Does nothing on a read-only node.
            if (isEditable == true)
            {
                try
                {
                    // Set filter for file extension
                    uiServices.FileService.Filter = string.Format(CommonStrings.BITMAPFileFilter, CommonStrings.Files);

                    // Display the open file dialog
                    var result = uiServices.FileService.ShowOpenDialog();

                    // Any result other than OK counts as a cancel, and listeners are told that no
                    // change is coming.
                    if (result != DialogResult.OK)
                    {
                        MessengerInstance.Send(new FloorPlanChangeCanceledMessage());
                        return;
                    }
                    
                    MessengerInstance.Send(new FloorPlanChangeStartedMessage());
                    // The manager and the unit of work both come from this scope, so SaveChanges
                    // commits what the manager inserted or updated.
                    using (ScopeProvider.BeginWorkingScope())
                    {
                        var unitOfWorkService = ScopeProvider.Resolve<IUnitOfWorkService>();
                        var floorPlansManager = ScopeProvider.Resolve<IFloorPlansManager>();

                        // An existing floor plan for this node is reused and its image replaced; a
                        // new one is created and linked to this node only when none exists.
                        var floorPlan = floorPlansManager.GetFloorPlanByHierarchyId(Id);
                        if(floorPlan == null)
                        {
                            floorPlan = floorPlansManager.CreateNew();
                            floorPlan.HierarchyId = Id;
                        }
                        // The whole selected file is read into memory before it is handed to the
                        // image helper.
                        FloorplanImageHelper.SetFloorPlanImage(File.ReadAllBytes(uiServices.FileService.FileName), floorPlan);

                        floorPlansManager.InsertOrUpdate(floorPlan);

                        unitOfWorkService.SaveChanges();
                    }
                }
                catch (DbUpdateConcurrencyException)
                {                  
                        // On a concurrency conflict the user is warned and FloorPlanChangedMessage
                        // is not sent; other exceptions leave the method.
                        uiServices.MessageBoxService.ShowMessage(VisualizationStrings.ConcurrencyWarningMessage);
                        return;
                }

                // Raising floor plan change for reloading images.
                MessengerInstance.Send(new FloorPlanChangedMessage(Id));
            }
        }


        public ICommand DeleteFloorPlanCommand
        {
            get
            {
                return deleteFloorPlanCommand ?? (deleteFloorPlanCommand = new SafeRelayCommand(OnDeleteFloorPlan, logger));
            }
        }


        private void OnDeleteFloorPlan()
        {
            if (isEditable == true)
            {
                try
                {
                    // Returns quietly when this node has no floor plan, before any confirmation is
                    // shown.
                    if (floorPlansManager.GetFloorPlanByHierarchyId(Id) == null)
                    {
                        return;
                    }

                    // The stronger warning text is chosen when entry point map positions sit on
                    // the floor plan and would be removed with it.
                    string message = floorPlansManager.IsEntryPointMapPositionsAssignedToFloorPlan(Id) ? VisualizationStrings.DeleteFloorPlanConfirmationMessageWithWarningOnDeleteEntryPointMapPosition : VisualizationStrings.DeleteFloorPlanConfirmationMessage;
                    // Any answer other than Yes cancels the deletion.
                    if (uiServices.MessageBoxService.ShowMessage(message, VisualizationStrings.DeleteFloorPlanCaption, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                    {
                        return;
                    }

                    using (ScopeProvider.BeginWorkingScope())
                    {
                        var floorPlansManager = ScopeProvider.Resolve<IFloorPlansManager>();
                        var entryPointMapPositionManager = ScopeProvider.Resolve<IEntryPointMapPositionManager>();
                        var unitOfWorkService = ScopeProvider.Resolve<IUnitOfWorkService>();

                        // The floor plan is read again through the manager that belongs to the
                        // scope.
                        var floorPlan = floorPlansManager.GetFloorPlanByHierarchyId(Id);

                        var validationResult = floorPlansManager.CanDeleteFloorPlan(floorPlan);
                        if (validationResult.IsValid == true)
                        {
                            // The positions are fetched before the delete so that their entry
                            // point ids can still be reported afterwards.
                            var epmp = entryPointMapPositionManager.GetEntryPointMapPositionForFloorPlan(floorPlan.Id);

                            floorPlansManager.DeleteFloorPlan(floorPlan.Id);
                            MessengerInstance.Send(new EntryPointsDeletedFromFloorPlanMessage(epmp.Select(x => x.EntryPointId).ToList(), floorPlan.Id));
                        }
                        else
                        {
                            // All entity and property errors are joined without separators into
                            // one message box text.
                            var validationMessage = new StringBuilder();
                            foreach (var error in validationResult.EntityValidationErrors)
                            {
                                validationMessage.Append(error);
                            }
                            foreach (var error in validationResult.PropertyValidationErrors)
                            {
                                validationMessage.Append(error);
                            }

                            uiServices.MessageBoxService.ShowMessage(validationMessage.ToString());
                            // Returning here skips SaveChanges, so nothing is committed when
                            // deletion is not allowed.
                            return;
                        }

                        unitOfWorkService.SaveChanges();
                    }
                }
                catch (DbUpdateConcurrencyException)
                {
                    uiServices.MessageBoxService.ShowMessage(VisualizationStrings.ConcurrencyWarningMessage);
                    return;
                }

                // Raising floor plan change so that the shown floor plan is updated
                MessengerInstance.Send(new FloorPlanChangedMessage(Id));
            }
        }

        public string Name
        {
            get
            {
                return Entity.Name;
            }

            set
            {
                // On a read-only node a new name is ignored without a notification.
                if (isEditable)
                {
                    Entity.Name = value;
                    RaisePropertyChanged(() => Name);
                }
            }
        }

        protected override void OnSetEntity(Hierarchy newEntity)
        {
            base.OnSetEntity(newEntity);
            TreeId = newEntity.Id;
            // The backing field is written directly. This bypasses the IsEditable check and raises
            // no change event, so a null ParentId becomes 0 even during construction.
            parentTreeId = newEntity.ParentId ?? 0;
        }

        public void RevertChanges()
        {
            // The scope is begun and released around the revert call, not with a using block as in
            // the floor plan commands.
            ScopeProvider.BeginWorkingScope();
            var hierarchyManager = ScopeProvider.Resolve<IHierarchyManager>();
            hierarchyManager.RevertChanges(Entity);
            ScopeProvider.ReleaseWorkingScope();
            // An empty property name tells bindings that every property may have changed, so all
            // displayed values are read again.
            RaisePropertyChanged(String.Empty);
        }

        public bool CanDropOnAssignmentEntryPointDDPList
        {
            get
            {
                // Drops are accepted only after the node has a stored Id, because the message sent
                // for a drop carries that Id.
                return TreeId != 0;
            }
        }

        public ObservableCollection<DragDropPackage> AssignmentEntryPointDDPList
        {
            get
            {
                return assignmentEntryPointDDPList;
            }
        }
        
        private void InitializeAssignmentEntryPoints()
        {
            assignmentEntryPointDDPList = new ObservableCollection<DragDropPackage>();
            assignmentEntryPointDDPList.CollectionChanged += new NotifyCollectionChangedEventHandler(AssignmentEntryPointDDPList_CollectionChanged);
        }

        private void AssignmentEntryPointDDPList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // This runs on every change to the list, including removals, and sends the last item's
            // entry point id whenever the list is not empty.
            if (assignmentEntryPointDDPList.Count > 0)
            {
                MessengerInstance.Send(new EntryPointDroppedToHierarchyMessage((assignmentEntryPointDDPList[assignmentEntryPointDDPList.Count - 1].Item as EntryPointVisualizationItem).Id, Id));
            }
        }
    }
}
