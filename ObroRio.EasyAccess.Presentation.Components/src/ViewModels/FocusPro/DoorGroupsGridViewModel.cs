/*
 * Backs the FocusPro door group grid. It builds one view model per door group in the current
 * locking plan and, while the grid is alive, binds its actions (new, modify, delete, print
 * preview, export, locking plan matrix print) into shared shell command slots, which Cleanup
 * unbinds again. Most actions only send messenger messages, such as opening the detail dialog or
 * exporting, for other listeners to handle. Deletion is done here, through the components manager
 * and the unit of work. Each action's can-execute check joins the base grid's selection checks
 * with the current user's permissions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Localization.Presentation.Components.DoorGroup;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.Security.Data;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.Utils;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Common.Services;
using Utility.Logging;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Data.ReadStore;
using ObroRio.EasyAccess.Data.ReadStore.DoorGroups;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;

namespace ObroRio.EasyAccess.Presentation.Components.ViewModels.FocusPro
{
    [PhilosophySpecific(Philosophy.FocusPro)]
    public sealed class DoorGroupsGridViewModel : GridViewModelBase<DoorGroupViewModel, DoorGroup>
    {
        #region Fields

        /// <summary>
        /// Shared command slots: the constructor registers this grid's commands into them, and
        /// Cleanup must unregister them again.
        /// </summary>
        private readonly IShellCommands shellCommands;
        private readonly IUnitOfWorkService unitOfWork;
        private readonly IComponentsManager componentsManager;
        private readonly ICurrentUserManager currentUserManager;
        private readonly IHierarchyLogic hierarchyLogic;
        private readonly ICommandBus commandBus;
        private readonly ILogger logger;
        /// <summary>
        /// The grid query, run per locking plan id; LoadData keeps only the DoorGroup part of each
        /// result row.
        /// </summary>
        private readonly IGetAllDoorGroupsForGridViewQuery dataQuery;

        #endregion

        /// <summary>
        /// A missing licence counts as unlicensed, so this is false instead of throwing.
        /// </summary>
        public bool IsLicensedForMechanic
        {
            get { return currentUserManager.CurrentLicense != null && currentUserManager.CurrentLicense.IsMechanics; }
        }

        /// <summary>
        /// A double-click runs the same modify command, so it is bound by the same single-selection
        /// rule.
        /// </summary>
        public override ICommand LeftMouseDoubleClickCommand
        {
            get { return shellCommands.ModifyDoorGroupCommand; }
        }

        public DoorGroupsGridViewModel(IComponentsManager componentsManager, ICurrentUserManager currentUserManager, IUnitOfWorkService unitOfWork, 
            ObroRio.EasyAccess.Common.Core.Services.IUiServicesFacade uiServices, IHierarchyLogic hierarchyLogic, IShellCommands shellCommands, ICommandBus commandBus, ILogger logger,
            IGetAllDoorGroupsForGridViewQuery dataQuery)
            : base(uiServices, shellCommands, logger)
        {
            if (componentsManager == null)
                throw new ArgumentNullException("componentsManager");
            if (currentUserManager == null)
                throw new ArgumentNullException("currentUserManager");
            if (unitOfWork == null)
                throw new ArgumentNullException("unitOfWork");
            if (shellCommands == null)
                throw new ArgumentNullException("shellCommands");
            if (logger == null)
                throw new ArgumentNullException("logger");

            this.componentsManager = componentsManager;
            this.currentUserManager = currentUserManager;
            this.unitOfWork = unitOfWork;
            this.shellCommands = shellCommands;
            this.hierarchyLogic = hierarchyLogic;
            this.commandBus = commandBus;
            this.logger = logger;
            this.dataQuery = dataQuery;

            // This is built here but registered further down, beside the matrix print command.
            var exportGridToXlsCommand = new SafeRelayCommand(() => { MessengerInstance.Send(new ExportGridToXlsMessage()); }, CanExportGridToXls);

            //Register shell commands
            this.shellCommands.NewDoorGroupCommand.RegisterCommand(new SafeRelayCommand(() => MessengerInstance.Send(new OpenModalDialogMessage<DoorGroupViewModel>("DoorGroupDetail", CreateEmptyViewModel())),
                                                        () => CanExecute() && this.currentUserManager.CanExecute(ComponentsActions.DoorGroupsManagementCreate)));

            // Every selected item must pass the base check, and the user also needs the delete
            // permission.
            var deleteDoorGroupCommand = new SafeRelayCommand(DeleteDoorGroup, () => CanExecuteForAllSelectedItems() && this.currentUserManager.CanExecute(ComponentsActions.DoorGroupsManagementDelete));
            this.shellCommands.DeleteDoorGroupCommand.RegisterCommand(deleteDoorGroupCommand);

            var gridPrintPreview =
                new SafeRelayCommand(() => MessengerInstance.Send(new GridPrintPreviewMessage()), () => CanExecute() && 
                                                                this.currentUserManager.CanExecute(ComponentsActions.GridPrintPreview));
            this.shellCommands.GridPrintPreviewCommand.RegisterCommand(gridPrintPreview);

            // Single() throws unless exactly one item is selected; CanExecuteForSingleSelectedItem
            // is the guard that keeps the command disabled otherwise.
            this.shellCommands.ModifyDoorGroupCommand.RegisterCommand(new SafeRelayCommand(() => MessengerInstance.Send(new OpenModalDialogMessage<DoorGroupViewModel>("DoorGroupDetail", SelectedItems.Single())),
                                                         CanExecuteForSingleSelectedItem));

            var printLockingPlanMatrix = new SafeRelayCommand(() => MessengerInstance.Send(new PrintLockingplanMatrixMessage()), CanPrintLockingPlanMatrix);
            this.shellCommands.ExportGridToXlsCommand.RegisterCommand(exportGridToXlsCommand);
            this.shellCommands.PrintLockingplanMatrixCommand.RegisterCommand(printLockingPlanMatrix);
        }

        private bool CanExportGridToXls()
        {
            return CanExecute() && currentUserManager.CanExecute(ComponentsActions.ExportGridToXls);
        }

        private bool CanPrintLockingPlanMatrix()
        {
            // Needs a mechanic licence and is never available when the current locking plan
            // philosophy is Foreign; a null licence counts as unlicensed.
            return CanExecute() && IsLicensedForMechanic && this.currentUserManager.CanExecute(LockingPlanActions.PrintLockingPlanMatrix) && currentUserManager.GetCurrentLockingPlanPhilosophy() != Philosophy.Foreign;
        }

        /// <summary>
        /// Creates a new empty door group view model
        /// </summary>
        protected override DoorGroupViewModel CreateEmptyViewModel()
        {
            // Gives a fresh view model on each call, sharing this grid's services; it serves both
            // the new-door-group dialog and each row built by LoadData.
            return new DoorGroupViewModel(componentsManager, currentUserManager, unitOfWork, UiServices, hierarchyLogic, commandBus, logger,null);
        }

        /// <summary>
        /// Loads data that should be populated on the grid
        /// </summary>
        protected override IList<DoorGroupViewModel> LoadData()
        {
            List<DoorGroupViewModel> data = new List<DoorGroupViewModel>();
            // The current user's locking plan id scopes the query, and ToList runs it once before
            // any view models are built.
            var queryResult = dataQuery.Execute(currentUserManager.GetCurrentLockingplanId()).ToList();
            foreach (var item in queryResult)
            {
                // Each row gets its own view model, with the loaded entity attached afterwards
                // through SetEntity.
                var viewModel = CreateEmptyViewModel();
                viewModel.SetEntity(item.DoorGroup);
                data.Add(viewModel);
            }
            return data;
        }

        /// <summary>
        /// Instead of rethrowing, this shows an error info bar with a retry button; the grid name
        /// and idToFocus go to the retry view model.
        /// </summary>
        protected override void OnDataLoadFailed(Exception e, int? idToFocus)
        {
            var refresh = new RetryRefreshViewModel("DoorGroupsGrid", idToFocus, Logger);
            refresh.Caption = DoorGroupsStrings.DoorGroupsGridLoadFailedInfoBarCaption;
            refresh.Message = DoorGroupsStrings.DoorGroupsGridLoadFailedInfoBarMessage;
            refresh.ActionText = DoorGroupsStrings.DoorGroupsGridLoadFailedInfoBarButtonText;
            MessengerInstance.Send(OpenInfoBarMessage.CreateError("InfoBarMessageWithButton", refresh));
        }

        /// <summary>
        /// Deletes selected door groups from the grid.
        /// </summary>
        private void DeleteDoorGroup()
        {
            // Show confirmation dialog
            if (UiServices.MessageBoxService.ShowMessage(DoorGroupsStrings.DoorGroupDeleteConfirmation,
                                                          DoorGroupsStrings.DoorGroupDeleteConfirmationHeader, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
            {
                // Any answer other than Yes leaves the data and the selection untouched.
                return;
            }

            // Copies the selection, because SelectedItems is cleared before the rows are removed
            // and the later loops need a stable list.
            List<DoorGroupViewModel> itemsToDelete = SelectedItems.ToList();

            // Proceed with validation
            foreach (var dg in itemsToDelete)
            {

                // Every item is validated before anything is deleted. The first invalid item shows
                // its errors, one per line, and aborts the whole operation, so with three selected
                // and the second blocked, none is deleted.
                var validationResult = componentsManager.CanDeleteDoorGroup(dg.Entity);
                if (!validationResult.IsValid)
                {
                    string invalidDoorGroups = String.Join(Environment.NewLine, validationResult.EntityValidationErrors);
                    UiServices.MessageBoxService.ShowMessage(invalidDoorGroups);
                    return;
                }
            }

            // Delete door groups
            try
            {
                // Deletes are queued for all items and then committed with one SaveChanges.
                itemsToDelete.ForEach(dg => componentsManager.DeleteDoorGroup(dg.Id));
                unitOfWork.SaveChanges();
            }
            catch (Exception)
            {
                // On any failure, every item's entity is reverted, including items whose delete
                // was queued before the failure, and the grid rows stay as they were.
                itemsToDelete.ForEach(dg => componentsManager.RevertChanges(dg.Entity));
                UiServices.MessageBoxService.ShowMessage(DoorGroupsStrings.DoorGroupDeleteFailed);
                return;
            }

            // Remove door groups from the grid
            SelectedItems.Clear();
            // Removal runs inside PostponeEvents, so the removals happen within one postponement
            // scope that ends when the using block is disposed.
            using (Data.PostponeEvents())
            {
                foreach (var item in itemsToDelete)
                {
                    Data.Remove(item);
                }
            }

            // The success message is shown only after the save and the row removal both complete.
            UiServices.MessageBoxService.ShowMessage(DoorGroupsStrings.DoorGroupDeleteSuccess);
        }

        /// <summary>
        /// Clears the shell slots so that commands bound to this grid are no longer reachable after
        /// cleanup.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();

            shellCommands.GridPrintPreviewCommand.UnregisterCommand();
            shellCommands.DeleteDoorGroupCommand.UnregisterCommand();
            shellCommands.ModifyDoorGroupCommand.UnregisterCommand();
            shellCommands.NewDoorGroupCommand.UnregisterCommand();
            shellCommands.PrintLockingplanMatrixCommand.UnregisterCommand();
            shellCommands.ExportGridToXlsCommand.UnregisterCommand();
        }

        /// <summary>
        /// Unlike the grid query rows, this loads a single door group with its full details by id.
        /// </summary>
        protected override DoorGroup GetEntity(int id)
        {
            return componentsManager.GetDoorGroupFullDetails(id);
        }
    }
}
