/*
 * Shows person groups as grid rows and ties the shell's shared person-group commands to this grid.
 * The constructor checks its services, reads the update right, builds the grid-event commands,
 * registers a handler and a can-execute check on each shell command, and subscribes to
 * dialog-closed messages; Cleanup unregisters those commands and detaches AddingNew. LoadData
 * wraps every group from the people manager in a row built by CreateEmptyViewModel. New, modify
 * and assign open modal dialogs through the messenger, and their closed messages refresh the row.
 * Deletion validates and deletes all selected groups in a separate working scope, then removes
 * their rows. isInfobarShown stops the assigned-people warning from repeating until CloseInfoBar
 * resets it.
 */
#region References

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using GalaSoft.MvvmLight.CommandWpf;
using ObroRio.EasyAccess.Common.Core.LifeTimeScope;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.People.PeopleGroups;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.Model.People;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.Utils;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

#endregion

namespace ObroRio.EasyAccess.Presentation.People.ViewModels
{
    /// <summary>
    /// User interface definition for <see cref="PersonGroup"/> grid view.
    /// </summary>
    public sealed class PeopleGroupGridViewModel
        : GridViewModelBase<PersonGroupRowViewModel, PersonGroup>, Common.Capabilities.IEditableGrid
    {
        #region Fields

        private readonly IPeopleManager peopleManager;
        private readonly IUnitOfWorkService unitOfWork;
        private readonly IMediaManager mediaManager;
        private readonly IShellCommands shellCommands;
        private readonly ICurrentUserManager currentUserManager;
        private readonly IJobManager jobManager;
        /// <summary>
        /// scopeProvider gives deletion its own working scope and is handed to every row view
        /// model.
        /// </summary>
        private readonly IEditingScopeProvider scopeProvider;
        /// <summary>
        /// Passed unchanged into each PersonGroupViewModel built by CreateEmptyViewModel.
        /// </summary>
        private readonly Autofac.ILifetimeScope scope;

        /// <summary>
        /// Expand and collapse handlers treat the row as a PersonViewModel, not as a group row.
        /// </summary>
        private readonly SafeRelayCommand<RowAllowEventArgs> expandPersonRowCommand;
        private readonly SafeRelayCommand<RowAllowEventArgs> collapsePersonRowCommand;
        private readonly SafeRelayCommand cellValueChangingCommand;
        private readonly SafeRelayCommand<GridRowValidationEventArgs> validateRowCommnad;
        /// <summary>
        /// Turning this off also closes the warning infobar, and while it is on the assign command
        /// stays disabled.
        /// </summary>
        private bool allowEditing;
        private bool isGridEditVisible;
        /// <summary>
        /// Set once the warning has been sent and cleared by CloseInfoBar; while set, cell edits
        /// skip the HasPersonAssigned query.
        /// </summary>
        private bool isInfobarShown;

        #endregion

        /// <summary>
        /// Command for the hidden editor, closes the infobar.
        /// </summary>
        public SafeRelayCommand HiddenEditorCommand { get; private set; }

        /// <summary>
        /// Is allow editing grid
        /// </summary>
        public bool AllowEditing
        {
            get { return this.allowEditing; }
            set
            {
                // The infobar check uses the new value, not whether Set changed anything, so
                // assigning false closes the infobar even when editing was already off.
                Set (() => AllowEditing, ref this.allowEditing, value);

                if (!value)
                {
                    CloseInfoBar();
                }
            }
        }

        /// <summary>
        /// Is Grid Edit Visible (taken from defined rights for user)
        /// </summary>
        public bool IsGridEditVisible
        {
            get { return this.isGridEditVisible; }
            set
            {
                // Raises change notification on every assignment, even when the value is the same.
                this.isGridEditVisible = value;
                RaisePropertyChanged (() => IsGridEditVisible);
            }
        }

        /// <summary>
        /// Command for loading details for person.
        /// </summary>
        public ICommand ExpandPersonRowCommand
        {
            get { return this.expandPersonRowCommand; }
        }

        /// <summary>
        /// Command for clearing details for person.
        /// </summary>
        public ICommand CollapsePersonRowCommand
        {
            get { return this.collapsePersonRowCommand; }
        }

        /// <summary>
        /// Command for warning that editing affects assigned people
        /// </summary>
        public ICommand CellValueChangingCommand
        {
            get { return this.cellValueChangingCommand; }
        }

        /// <summary>
        /// Command for computing row valididity
        /// </summary>
        public ICommand ValidateRowCommand
        {
            get { return this.validateRowCommnad; }
        }

        /// <summary>
        /// Double-click goes through the shared modify command, so it obeys CanModifyPersonGroup as
        /// registered in the constructor.
        /// </summary>
        public override ICommand LeftMouseDoubleClickCommand
        {
            get { return shellCommands.ModifyPersonGroupCommand; }
        }

        #region Ctors

        /// <summary>
        /// Default constructor. Requires all the services without default values.
        /// </summary>
        public PeopleGroupGridViewModel (IPeopleManager peopleManager, IUnitOfWorkService unitOfWork, IUiServicesFacade uiServices,
            IMediaManager mediaManager, IShellCommands shellCommands, ICurrentUserManager currentUserManager, IJobManager jobManager,
            IEditingScopeProvider scopeProvider, Autofac.ILifetimeScope scope, Utility.Logging.ILogger logger)
            : base(uiServices, shellCommands, logger)
        {
            // Only these five services are checked for null; the others are stored as given.
            if (peopleManager == null)
            {
                throw new ArgumentNullException ("peopleManager");
            }

            if (unitOfWork == null)
            {
                throw new ArgumentNullException ("unitOfWork");
            }

            if (mediaManager == null)
            {
                throw new ArgumentNullException ("mediaManager");
            }

            if (shellCommands == null)
            {
                throw new ArgumentNullException ("shellCommands");
            }

            if (scopeProvider == null)
            {
                throw new ArgumentNullException ("scopeProvider");
            }

            this.peopleManager = peopleManager;
            this.unitOfWork = unitOfWork;
            this.mediaManager = mediaManager;
            this.shellCommands = shellCommands;
            this.currentUserManager = currentUserManager;
            this.jobManager = jobManager;
            this.scopeProvider = scopeProvider;
            this.scope = scope;

            // Read once at construction into the backing field, so no change notification is
            // raised for this first value.
            this.isGridEditVisible = this.currentUserManager.CanExecute (EasyAccess.Common.Services.Security.Data.PeopleActions.PersonGroupManagementUpdate);

            this.expandPersonRowCommand = new SafeRelayCommand<RowAllowEventArgs> (OnExpandPersonRow, Logger);
            this.collapsePersonRowCommand = new SafeRelayCommand<RowAllowEventArgs> (OnCollapsePersonRow, Logger);
            this.cellValueChangingCommand = new SafeRelayCommand (OnCellValueChangingCommand, Logger);
            this.validateRowCommnad = new SafeRelayCommand<GridRowValidationEventArgs> (ValidateRow, Logger);
            this.HiddenEditorCommand = new SafeRelayCommand (CloseInfoBar, Logger);

            this.isInfobarShown = false;

            // Each shared shell command gets a handler paired with its can-execute method, and
            // Cleanup unregisters all five. New opens the detail dialog with a fresh view model
            // that has no entity set.
            this.shellCommands.NewPersonGroupCommand.RegisterCommand (new SafeRelayCommand (
                () =>
                {
                    MessengerInstance.Send (new OpenModalDialogMessage<PersonGroupViewModel> ("PersonGroupDetail", CreateEmptyViewModel().CurrentViewModel));
                },
                CanCreateNewPersonGroup));

            this.shellCommands.ModifyPersonGroupCommand.RegisterCommand (new SafeRelayCommand (
                () =>
                {
                    // Single() throws unless exactly one item is selected; CanModifyPersonGroup
                    // guards this command.
                    MessengerInstance.Send (new OpenModalDialogMessage<PersonGroupViewModel> ("PersonGroupDetail", SelectedItems.Single().CurrentViewModel));
                },
                CanModifyPersonGroup));

            this.shellCommands.DeletePersonGroupCommand.RegisterCommand (new SafeRelayCommand (
                DeletePersonGroup,
                CanDeletePersonGroup));

            this.shellCommands.AssignPersonToPersonGroupCommand.RegisterCommand (new SafeRelayCommand (
                () =>
                {
                    // Like modify, this uses Single() on the selection and is guarded by
                    // CanAssignPersonToPersonGroup.
                    MessengerInstance.Send (new OpenModalDialogMessage<PersonGroupViewModel> ("PersonGroupAssignPeopleDetail", SelectedItems.Single().CurrentViewModel));
                },
                CanAssignPersonToPersonGroup));

            this.shellCommands.GridPrintPreviewCommand.RegisterCommand (new SafeRelayCommand (
                () =>
                {
                    MessengerInstance.Send (new GridPrintPreviewMessage());
                },
                CanGridPrintPreview));

            // Both dialog types report closing through messages, and each handler passes the
            // message on to RefreshRow.
            MessengerInstance.Register<ModalDialogClosedMessage<PersonGroupViewModel>> (this, PersonGroupDetailClosed);
            MessengerInstance.Register<ModalDialogClosedMessage<PersonGroupAssignPeopleViewModel>> (this, PeopleAssignDetailClosed);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Cancels/unregisters all commands, messages, etc.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();
            CloseInfoBar();

            // Data can be null if nothing was ever loaded; AddNewRow is the AddingNew handler
            // removed here.
            if (Data != null)
            {
                Data.AddingNew -= AddNewRow;
            }

            this.shellCommands.NewPersonGroupCommand.UnregisterCommand();
            this.shellCommands.ModifyPersonGroupCommand.UnregisterCommand();
            this.shellCommands.DeletePersonGroupCommand.UnregisterCommand();
            this.shellCommands.AssignPersonToPersonGroupCommand.UnregisterCommand();
            this.shellCommands.GridPrintPreviewCommand.UnregisterCommand();
        }

        /// <summary>
        /// Creates an empty view model that can be added to the data collection.
        /// </summary>
        protected override PersonGroupRowViewModel CreateEmptyViewModel()
        {
            // Each row gets its own PersonGroupViewModel built from the shared services, with a
            // null last argument.
            var viewModel = new PersonGroupViewModel (this.peopleManager, this.unitOfWork, this.UiServices, this.mediaManager,
                this.currentUserManager, this.jobManager, scope, null);
            var emptyGridRowVm = new PersonGroupRowViewModel (scopeProvider);
            emptyGridRowVm.SetEntityViewModel (viewModel);

            return emptyGridRowVm;
        }

        /// <summary>
        /// Loads data to be showed in grid. The data should be loaded from the service and data access layer.
        /// </summary>
        /// <returns>Data for grid.</returns>
        protected override IList<PersonGroupRowViewModel> LoadData()
        {
            // Every entity becomes a new row via CreateEmptyViewModel followed by SetEntity; an
            // empty result yields an empty list.
            IEnumerable<PersonGroup> entities = this.peopleManager.GetAllGroups (false);
            List<PersonGroupRowViewModel> viewModels = new List<PersonGroupRowViewModel>();

            foreach (PersonGroup entity in entities)
            {
                PersonGroupRowViewModel viewModel = CreateEmptyViewModel();
                viewModel.SetEntity (entity);
                viewModels.Add (viewModel);
            }

            return viewModels;
        }

        /// <summary>
        /// Returns the <see cref="PersonGroup"/> entity for specified identifier.
        /// </summary>
        protected override PersonGroup GetEntity (int id)
        {
            return this.peopleManager.GetPersonGroup (id);
        }

        /// <summary>
        /// Sends an infobar message that data loading has failed.
        /// </summary>
        /// <param name="e">Exception with load data failed details.</param>
        protected override void OnDataLoadFailed (Exception e, int? idToFocus)
        {
            // The error infobar carries a retry view model with the grid name and the id to
            // refocus after reloading.
            MessengerInstance.Send (OpenInfoBarMessage.CreateError ("InfoBarMessageWithButton",
                new RetryRefreshViewModel ("PeopleGroupGrid", idToFocus, Logger)
                {
                    Caption = PeopleGroupsStrings.PeopleGroupGridLoadFailedInfoBarCaption,
                    Message = PeopleGroupsStrings.PeopleGroupGridLoadFailedInfoBarMessage,
                    ActionText = PeopleGroupsStrings.PeopleGroupGridLoadFailedInfoBarButtonText
                }));
        }

        /// <summary>
        /// Closes infobar.
        /// </summary>
        private void CloseInfoBar()
        {
            MessengerInstance.Send (new CloseInfoBarMessage());
            // Resetting the flag lets the next cell edit on a group with assigned people warn
            // again.
            this.isInfobarShown = false;
        }

        /// <summary>
        /// If there any assignments to the personGroup, editing may affect also assigned people.
        /// </summary>
        private void OnCellValueChangingCommand()
        {
            // Only the first selected item is checked; rows with Id 0, such as a new PersonGroup
            // whose id was never set, never trigger the query.
            PersonGroupRowViewModel personGroup = SelectedItems.FirstOrDefault();

            if (personGroup != null && personGroup.Id != 0 && !this.isInfobarShown)
            {
                bool hasPersonAssigned = this.peopleManager.HasPersonAssigned (personGroup.Id);

                if (hasPersonAssigned)
                {
                    MessengerInstance.Send (OpenInfoBarMessage.CreateWarning (PeopleGroupsStrings.EditingAffectsPeopleInGroupMessage));
                    this.isInfobarShown = true;
                }
            }
        }

        /// <summary>
        /// <see cref="PersonGroup"/> deletion - only used for permanent delete.
        /// </summary>
        private void DeletePersonGroup()
        {
            // Any answer other than Yes ends the delete with nothing changed.
            if (UiServices.MessageBoxService.ShowMessage (EasyAccess.Common.Localization.Presentation.People.PeopleStrings.PeopleGroupDeleteConfirmation,
                EasyAccess.Common.Localization.Presentation.People.PeopleStrings.PeopleGroupDeleteConfirmationHeader,
                MessageBoxButton.YesNo) != MessageBoxResult.Yes)
            {
                return;
            }

            // Copied because SelectedItems is cleared before the rows are removed from Data.
            var selectedItemsCopy = SelectedItems.ToList();

            //Check if delete on all selected items is possible.
            using (scopeProvider.BeginWorkingScope())
            {
                // These locals hide the fields, so validation and deletion use the working scope's
                // manager and unit of work.
                var peopleManager = scopeProvider.Resolve<IPeopleManager>();
                var unitOfWork = scopeProvider.Resolve<IUnitOfWorkService>();

                // The first invalid group shows its errors, joined by new lines, and ends the
                // delete before any group is deleted.
                foreach (PersonGroupRowViewModel personGroupRowViewModel in selectedItemsCopy)
                {
                    var validationResult = peopleManager.CanDeletePersonGroup (personGroupRowViewModel.Entity);
                    if (!validationResult.IsValid)
                    {
                        string errroMessage = string.Join (Environment.NewLine, validationResult.EntityValidationErrors);
                        UiServices.MessageBoxService.ShowMessage (errroMessage);
                        return;
                    }
                }

                // All deletions are saved with one SaveChanges; any exception shows the failure
                // message and returns, leaving the selection and rows as they were.
                try
                {
                    selectedItemsCopy.ForEach (pg => peopleManager.DeletePersonGroup (pg.Id));
                    unitOfWork.SaveChanges();
                }
                catch
                {
                    UiServices.MessageBoxService.ShowMessage (EasyAccess.Common.Localization.Presentation.People.PeopleStrings.PeopleGroupDeleteFailed);
                    return;
                }
            }

            //clear selection, otherwise old entities remain selected
            SelectedItems.Clear();

            // Rows are removed from the grid only after the save succeeded, inside a
            // PostponeEvents block on Data.
            using (Data.PostponeEvents())
            {
                foreach (PersonGroupRowViewModel personGroupRowViewModel in selectedItemsCopy)
                {
                    Data.Remove (personGroupRowViewModel);
                }
            }

            UiServices.MessageBoxService.ShowMessage (EasyAccess.Common.Localization.Presentation.People.PeopleStrings.PeopleGroupDeleteSuccess);
        }

        /// <summary>
        /// Creates a new <see cref="PersonGroup"/> instance and adds it to the data collection.
        /// </summary>
        public void AddNewRow (object sender, AddingNewEventArgs e)
        {
            // Supplies the grid's new row: a fresh row view model bound to a blank PersonGroup,
            // returned through e.NewObject.
            PersonGroupRowViewModel newRowVm = CreateEmptyViewModel();

            PersonGroup entity = new PersonGroup();
            newRowVm.SetEntity (entity);

            e.NewObject = newRowVm;
        }

        /// <summary>
        /// Validates the edited row.
        /// </summary>
        private void ValidateRow (GridRowValidationEventArgs args)
        {
            // Rows of other types leave the event args as they are.
            PersonGroupRowViewModel personGroupRowViewModel = args.Row as PersonGroupRowViewModel;

            if (personGroupRowViewModel != null)
            {
                // An invalid row blocks navigation and a valid one releases it; the row's
                // IDataErrorInfo.Error text is set as the row error.
                args.IsValid = personGroupRowViewModel.Validate();
                MessengerInstance.Send (new BlockNavigation { IsBlock = !args.IsValid });
                args.SetError (((IDataErrorInfo) personGroupRowViewModel).Error, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Default);
                args.Handled = true;
            }
        }

        /// <summary>
        /// Is called when <see cref="PersonGroupViewModel" /> modal dialog is closed.
        /// </summary>
        private void PersonGroupDetailClosed (ModalDialogClosedMessage<PersonGroupViewModel> closedMessage)
        {
            RefreshRow (closedMessage);
        }

        /// <summary>
        /// Is called when <see cref="PersonGroupAssignPeopleViewModel" /> modal dialog is closed.
        /// </summary>
        private void PeopleAssignDetailClosed (ModalDialogClosedMessage<PersonGroupAssignPeopleViewModel> closedMessage)
        {
            RefreshRow (closedMessage);
        }

        /// <summary>
        /// Command for loading details for person.
        /// </summary>
        private void OnExpandPersonRow (RowAllowEventArgs args)
        {
            PersonViewModel person = args.Row as PersonViewModel;

            // IsBusy is raised before loading and cleared in the callback handed to ExpandDetails.
            IsBusy = true;
            person.ExpandDetails (args, () =>
            {
                IsBusy = false;
            });
        }

        /// <summary>
        /// Command for clearing details for person.
        /// </summary>
        private void OnCollapsePersonRow (RowAllowEventArgs args)
        {
            PersonViewModel person = args.Row as PersonViewModel;
            person.CollapseDetails (args);
        }

        /// <summary>
        /// CanExecute for commands.
        /// </summary>
        private bool CanCreateNewPersonGroup()
        {
            // Create needs the base CanExecute, the create right, and no row in edit mode.
            return CanExecute()
                && this.currentUserManager.CanExecute (EasyAccess.Common.Services.Security.Data.PeopleActions.PersonGroupManagementCreate)
                && !IsGridInEditMode();
        }

        /// <summary>
        /// CanExecute for commands.
        /// </summary>
        private bool CanModifyPersonGroup()
        {
            // Unlike the other commands, modify checks no specific user right here.
            return CanExecuteForSingleSelectedItem()
                   && !IsGridInEditMode();
        }

        private bool CanDeletePersonGroup()
        {
            return CanExecuteForAllSelectedItems()
                && this.currentUserManager.CanExecute (EasyAccess.Common.Services.Security.Data.PeopleActions.PersonGroupManagementDelete)
                && !IsGridInEditMode();
        }

        private bool CanAssignPersonToPersonGroup()
        {
            // Assigning people is also disabled while grid editing is allowed.
            return CanExecuteForSingleSelectedItem()
                && this.currentUserManager.CanExecute (EasyAccess.Common.Services.Security.Data.PeopleActions.AssignPersonToPersonGroup)
                && !AllowEditing
                && !IsGridInEditMode();
        }

        /// <summary>
        /// CanExecute for GridPrintPreview command.
        /// </summary>
        private bool CanGridPrintPreview()
        {
            // Print preview needs the base CanExecute, its own right, and no row in edit mode.
            return CanExecute()
                && this.currentUserManager.CanExecute (EasyAccess.Common.Services.Security.Data.PeopleActions.GridPrintPreview)
                && !IsGridInEditMode();
        }

        /// <summary>
        /// Any row in edit mode disables all five shell commands; a null Data counts as not
        /// editing.
        /// </summary>
        private bool IsGridInEditMode()
        {
            if (Data != null)
            {
                return Data.Any (p => p.IsInEditMode);
            }

            return false;
        }

        #endregion
    }
}
