namespace ObroRio.EasyAccess.Presentation.Components.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;

    using DevExpress.Xpf.Grid;

    using ObroRio.EasyAccess.Common.Core.Services;
    using ObroRio.EasyAccess.Common.Localization.Presentation.Components;
    using ObroRio.EasyAccess.Common.Services;
    using ObroRio.EasyAccess.Data.Model.Components;
    using ObroRio.EasyAccess.Presentation.Common;
    using ObroRio.EasyAccess.Presentation.Common.Capabilities;
    using ObroRio.EasyAccess.Presentation.Common.Commands;
    using ObroRio.EasyAccess.Presentation.Common.Messages;
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;

    using Utility.Logging;

    /// <summary>
    /// Represents the detail for the <see cref="ComponentStatus"/> entity.
    /// </summary>
    public sealed class ComponentStatusListViewModel : GridViewModelBase<ComponentStatusViewModel, ComponentStatus>, IInfoBarProvider, IEditableGrid
    {
        #region Private Fields

        /// <summary>
        /// The instance of the <see cref="IUiServicesFacade"/>.
        /// </summary>
        private readonly IUiServicesFacade uiServices;

        /// <summary>
        /// The instance of the <see cref="IComponentsManager"/>.
        /// </summary>
        private readonly IComponentsManager manager;

        /// <summary>
        /// The instance of the <see cref="IUnitOfWorkService"/>.
        /// </summary>
        private readonly IUnitOfWorkService unitOfWork;

        /// <summary>
        /// The instance for the <see cref="ILogger"/>.
        /// </summary>
        private readonly ILogger logger;

        /// <summary>
        /// Focused component status.
        /// </summary>
        private ComponentStatusViewModel focusedComponentStatus;

        #endregion Private Fields

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ComponentStatusListViewModel" /> class.
        /// </summary>
        /// <param name="uiServices">UI services.</param>
        /// <param name="manager">components manager.</param>
        /// <param name="unitOfWork">unit of work.</param>
        /// <param name="logger">The logger.</param>
        /// <param name="infoBarService">The info bar service.</param>
        /// <param name="shellCommands">The instance of <see cref="IShellCommands"/>.</param>
        /// <exception cref="System.ArgumentNullException">
        /// uiServices
        /// or
        /// manager
        /// or
        /// unitOfWork
        /// or
        /// logger
        /// or
        /// infoBarService
        /// </exception>
        public ComponentStatusListViewModel(
            IUiServicesFacade uiServices,
            IComponentsManager manager, 
            IUnitOfWorkService unitOfWork,
            ILogger logger,
            IInfoBarService infoBarService,
            IShellCommands shellCommands)
            : base(uiServices, shellCommands, logger)
        {
            if (uiServices == null)
            {
                throw new ArgumentNullException(nameof(uiServices));
            }

            if (manager == null)
            {
                throw new ArgumentNullException(nameof(manager));
            }

            if (unitOfWork == null)
            {
                throw new ArgumentNullException(nameof(unitOfWork));
            }

            if (logger == null)
            {
                throw new ArgumentNullException(nameof(logger));
            }

            if (infoBarService == null)
            {
                throw new ArgumentNullException(nameof(infoBarService));
            }

            this.uiServices = uiServices;
            this.manager = manager;
            this.unitOfWork = unitOfWork;
            this.logger = logger;
            this.InfoBar = infoBarService;
            // Data is replaced with an empty list here; rows arrive later through LoadData.
            Data = new BindingList<ComponentStatusViewModel>();

            this.ValidateRowCommand = new SafeRelayCommand<GridRowValidationEventArgs>(this.ValidateRow, this.logger);
            this.CellValueChangingCommand = new SafeRelayCommand<CellValueChangedEventArgs>(this.OnCellValueChangingCommand, this.logger);
            // The delete command has no logger, unlike the other commands; CanDelete is evaluated
            // whenever the command queries it.
            this.DeleteCommand = new SafeRelayCommand(this.OnDelete, this.CanDelete);
            this.CancelCommand = new SafeRelayCommand(this.OnCancel, this.logger);
            this.HiddenEditorCommand = new SafeRelayCommand(this.CloseInfoBar, this.logger);
        }

        #endregion Constructor

        #region Public properties

        /// <summary>
        /// Gets or sets info box.
        /// </summary>
        /// <value>
        /// The information box.
        /// </value>
        public IInfoBarService InfoBar { get; private set; }

        /// <summary>
        /// Gets or sets the focused component status.
        /// </summary>
        /// <value>
        /// The focused component status.
        /// </value>
        public ComponentStatusViewModel FocusedComponentStatus
        {
            get
            {
                return this.focusedComponentStatus;
            }

            set
            {
                this.Set(
                    () => this.FocusedComponentStatus,
                    ref this.focusedComponentStatus,
                    value);
                // StatusEditAllowed depends on the focused row, so its change is raised on every
                // focus change.
                this.RaisePropertyChanged(() => this.StatusEditAllowed);
            }
        }

        /// <summary>
        /// Gets a value indicating whether [status edit allowed].
        /// </summary>
        public bool StatusEditAllowed
        {
            get
            {
                var status = this.FocusedComponentStatus;
                if (status == null)
                {
                    // With no row or no entity there is nothing imported to protect, so editing is
                    // allowed.
                    return true;
                }

                var entity = status.Entity;
                if (entity == null)
                {
                    return true;
                }

                // Statuses that carry an import key are read-only in the grid.
                return !entity.ImportKey.HasValue;
            }
        }

        /// <summary>
        /// Gets command that is called when the left mouse button is double clicked.
        /// </summary>
        public override ICommand LeftMouseDoubleClickCommand
        {
            get
            {
                // Null turns off the base double-click behavior for this grid.
                return null;
            }
        }

        /// <summary>
        /// Gets the validate row command.
        /// </summary>
        /// <value>
        /// The validate row command.
        /// </value>
        public ICommand ValidateRowCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the cell value changed command.
        /// </summary>
        /// <value>
        /// The cell value changed command.
        /// </value>
        public ICommand CellValueChangingCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the delete command.
        /// </summary>
        /// <value>
        /// The delete command.
        /// </value>
        public ICommand DeleteCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the cancel command.
        /// </summary>
        /// <value>
        /// The cancel command.
        /// </value>
        public ICommand CancelCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the hidden editor command.
        /// </summary>
        /// <value>
        /// The hidden editor command.
        /// </value>
        public SafeRelayCommand HiddenEditorCommand
        {
            get;
            private set;
        }

        #endregion Public properties

        #region Command handler

        /// <summary>
        /// Closes the info bar.
        /// </summary>
        private void CloseInfoBar()
        {
            this.InfoBar.ClearInfoBar();
        }

        /// <summary>
        /// Called when [cancel].
        /// </summary>
        private void OnCancel()
        {
            this.MessengerInstance.Send(new ModalDialogClosedMessage<ComponentStatusListViewModel>(this));
        }

        /// <summary>
        /// Determines whether this instance can delete the specified display state.
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance can delete the specified display state; otherwise, <c>false</c>.
        /// </returns>
        private bool CanDelete()
        {
            // The manager is asked on every evaluation, so a status that is in use is never
            // offered for deletion.
            return !this.IsBusy && this.FocusedComponentStatus != null && this.manager.CanDeleteComponentStatus(this.FocusedComponentStatus.Entity).IsValid;
        }

        /// <summary>
        /// Called when [delete].
        /// </summary>
        private void OnDelete()
        {
            const MessageBoxButton DialogButtons = MessageBoxButton.YesNo;

            if (this.UiServices.MessageBoxService.ShowMessage(
                ComponentsStrings.ComponentStatusDeleteConfirmation,
                ComponentsStrings.ComponentStatusDeleteConfirmationHeader,
                DialogButtons) != MessageBoxResult.Yes)
            {
                return;
            }

            var focusedStatus = this.FocusedComponentStatus;
            // The check is repeated after the confirmation dialog, because the status may have
            // come into use while the dialog was open.
            var deleteCondition = this.manager.CanDeleteComponentStatus(focusedStatus.Entity);
            if (!deleteCondition.IsValid)
            {
                // Every validation error is shown, one per line.
                var errorMessage = string.Join(Environment.NewLine, deleteCondition.EntityValidationErrors);
                this.UiServices.MessageBoxService.ShowMessage(errorMessage);
                return;
            }

            try
            {
                this.manager.DeleteComponentStatus(focusedStatus.Id);
                this.unitOfWork.SaveChanges();
            }
            catch 
            {
                // A failed delete or save rolls the status back so the unit of work does not keep
                // a pending delete.
                this.manager.RevertChangesOnComponentStatus(focusedStatus.Entity);
                this.UiServices.MessageBoxService.ShowMessage(ComponentsStrings.ComponentStatusDeleteFailed);
                return;
            }

            // The row is removed from the grid only after the save succeeded.
            this.Data.Remove(focusedStatus);
        }
        #endregion Command handler

        /// <summary>
        /// Loads the data.
        /// </summary>
        /// <returns>The collection of <see cref="ComponentStatusViewModel"/>.</returns>
        protected override IList<ComponentStatusViewModel> LoadData()
        {
            var componentStatuses = this.manager.ComponentStatusGetAll();
            var result = new List<ComponentStatusViewModel>();

            foreach (var item in componentStatuses)
            {
                var viewModel = this.CreateEmptyViewModel();
                viewModel.SetEntity(item);

                result.Add(viewModel);
            }

            return result;
        }

        /// <summary>
        /// Creates the empty view model.
        /// </summary>
        /// <returns>The instance of <see cref="ComponentStatusViewModel"/>.</returns>
        protected override ComponentStatusViewModel CreateEmptyViewModel()
        {
            return new ComponentStatusViewModel(this.manager, this.unitOfWork, this.uiServices);
        }

        /// <summary>
        /// Fires when new item adding.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Arguments.</param>
        public void AddNewRow(object sender, AddingNewEventArgs e)
        {
            var newItem = this.CreateEmptyViewModel();
            // The new row gets its entity right away, so validation and saving have something to
            // work on.
            newItem.CreateEntity();

            e.NewObject = newItem;
        }

        /// <summary>
        /// Called when [validate row].
        /// </summary>
        /// <param name="args">
        /// The <see cref="GridRowValidationEventArgs" /> instance containing the event data.
        /// </param>
        private void ValidateRow(GridRowValidationEventArgs args)
        {
            var current = args.Row as ComponentStatusViewModel;
            if (current == null)
            {
                return;
            }

            // Marking the event handled stops the grid's default validation from running after
            // this one.
            args.IsValid = current.Validate();
            args.Handled = true;

            this.InfoBar.ClearInfoBar();
        }

        /// <summary>
        /// Called when [cell value changed command].
        /// </summary>
        /// <param name="obj">The object.</param>
        private void OnCellValueChangingCommand(CellValueChangedEventArgs obj)
        {
            // New rows with Id 0, and statuses no component uses, need no warning, and any earlier
            // warning is cleared.
            if (this.FocusedComponentStatus == null || this.FocusedComponentStatus.Id == 0
                || !this.manager.ComponentContainsStatus(this.FocusedComponentStatus.Entity))
            {
                this.InfoBar.ClearInfoBar();
                return;
            }
            
            // Editing a status that is in use warns that the change reaches every component using
            // it.
            this.InfoBar.SetWarning(ComponentsStrings.EditingAffectsComponentStatusMessage);
        }

        /// <summary>
        /// Called when [data load failed].
        /// </summary>
        /// <param name="e">The occured exception.</param>
        /// <param name="idToFocus">The id of the item to focus when the grid is done loading. If it is null, the data should be treated as new content.</param>
        protected override void OnDataLoadFailed(Exception e, int? idToFocus)
        {
            this.InfoBar.SetError(ComponentsStrings.ComponentStatusesLoadFailedInfoBarMessage);
            this.logger.Error("OnDataLoadFailed with exception:{0}", e);
        }

        /// <summary>
        /// Called when the <see cref="ViewModelBase"/> based items has its cleanup method called.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();

            // The handler is detached so the list does not keep this view model alive after
            // cleanup.
            this.Data.AddingNew -= new AddingNewEventHandler(this.AddNewRow);
        }
    }
}
