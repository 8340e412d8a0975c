namespace ObroRio.EasyAccess.Presentation.People.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Input;

    using DevExpress.Xpf.Grid;

    using GalaSoft.MvvmLight.Command;

    using ObroRio.EasyAccess.Common.Core.Services;
    using ObroRio.EasyAccess.Common.Localization.Presentation.People;
    using ObroRio.EasyAccess.Common.Services;
    using ObroRio.EasyAccess.Presentation.Common.Capabilities;
    using ObroRio.EasyAccess.Presentation.Common.Commands;
    using ObroRio.EasyAccess.Presentation.Common.Messages;
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;

    using Utility.Logging;

    /// <summary>
    /// View model of the Person status maintenance view.
    /// </summary>
    public class PersonStatusListViewModel : ViewModelBase, IInfoBarProvider, IRefreshableGrid
    {
        private readonly IPeopleManager peopleManager;

        private readonly IUnitOfWorkService unitOfWork;

        private readonly IUiServicesFacade uiServices;

        private readonly ILogger logger;
        
        private PersonStatusViewModel focusedPersonStatus;

        private SafeRelayCommand deleteCommand;

        private SafeRelayCommand cancelCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="PersonStatusListViewModel"/> class.
        /// </summary>
        /// <param name="peopleManager">Instance of <see cref="IPeopleManager"/> interface (either passed by dependency injection or, in design time, mocked version).</param>
        /// <param name="unitOfWork">Instance of <see cref="IUnitOfWorkService"/> interface (either passed by dependency injection or, in design time, mocked version).</param>
        /// <param name="uiServices">Instance of <see cref="IUiServicesFacade"/> interface (either passed by dependency injection or, in design time, mocked version).</param>
        /// <param name="infoBarService">Instance of <see cref="IInfoBarService" /> interface used.</param>
        /// <param name="logger">Instance of <see cref="ILogger" /> interface used.</param>
        public PersonStatusListViewModel(
            IPeopleManager peopleManager,
            IUnitOfWorkService unitOfWork,
            IUiServicesFacade uiServices,
            IInfoBarService infoBarService,
            ILogger logger)
        {
            // Only the info bar is checked, because the constructor uses it straight away; the
            // other dependencies are first used later.
            if (infoBarService == null)
            {
                throw new ArgumentNullException("infoBarService");
            }

            this.peopleManager = peopleManager;
            this.unitOfWork = unitOfWork;
            this.uiServices = uiServices;
            this.InfoBar = infoBarService;
            this.logger = logger;

            // These commands take the logger so that exceptions in grid handlers are logged;
            // DeleteCommand gets a CanExecute instead.
            this.ValidateRowCommand = new SafeRelayCommand<GridRowValidationEventArgs>(this.ValidateRow, this.logger);
            this.CellValueChangingCommand = new SafeRelayCommand<CellValueChangedEventArgs>(this.OnCellValueChangingCommand, this.logger);
            this.HiddenEditorCommand = new SafeRelayCommand(CloseInfoBar, this.logger);

            this.MessengerInstance.Register<RefreshViewMessage>(this, this.RefreshGrid);

            this.InfoBar.ClearInfoBar();
        }

        /// <summary>
        /// Gets the person statuses to be displayed in the list.
        /// </summary>
        public BindingList<PersonStatusViewModel> Data { get; private set; }

        /// <summary>
        /// Gets or sets the focused Person type.
        /// </summary>
        public PersonStatusViewModel FocusedPersonStatus
        {
            get
            {
                return this.focusedPersonStatus;
            }

            set
            {
                this.Set(() => this.FocusedPersonStatus, ref this.focusedPersonStatus, value);
            }
        }

        /// <summary>
        /// Gets the command for validating edited rows.
        /// </summary>
        public ICommand ValidateRowCommand { get; private set; }

        /// <summary>
        /// Gets the command invoked when any cell value changed.
        /// </summary>
        public ICommand CellValueChangingCommand { get; private set; }

        /// <summary>
        /// Gets the command for use on closing of the cell editor.
        /// </summary>
        public SafeRelayCommand HiddenEditorCommand { get; private set; }

        /// <summary>
        /// Gets the command for closing the view.
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                return this.cancelCommand ?? (this.cancelCommand = new SafeRelayCommand(this.OnCancel, this.logger));
            }
        }

        /// <summary>
        /// Gets the command for deleting the item.
        /// </summary>
        public ICommand DeleteCommand
        {
            get
            {
                // Delete is enabled only while a row has focus; OnDelete relies on this and reads
                // FocusedPersonStatus without checking it for null.
                return this.deleteCommand ?? (this.deleteCommand = new SafeRelayCommand(this.OnDelete, () => this.FocusedPersonStatus != null));
            }
        }

        /// <summary>
        /// Gets the Info Bar View Model.
        /// </summary>
        public IInfoBarService InfoBar { get; private set; }

        /// <summary>
        /// Fills the <see cref="PersonStatusListViewModel.Data"/> collection using asynchronous loading.
        /// </summary>
        /// <param name="idToFocus">Person status ID to be focused after loading data (optional).</param>
        public void RefreshAsync(int? idToFocus)
        {
            this.IsBusy = true;

            // Loading runs in the background; OnDataLoaded or OnDataLoadFailed then clears IsBusy,
            // so the busy indicator is always reset either way.
            this.uiServices.DispatcherService.RunAsyncAndContinue(
                                                                  this.LoadPersonStatus,
                                                                  () =>
                                                                  this.OnDataLoaded(idToFocus),
                                                                  this.OnDataLoadFailed,
                                                                  null);
        }

        private void LoadPersonStatus()
        {
            // do not launch the data retriaval into the UI Thread
            // to prevent the application from freezing

            if (this.Data != null)
            {
                // The handler is detached from the previous list on the UI thread, because this
                // method runs off it. The list is captured first so the callback still reaches the
                // old list after Data is replaced below.
                BindingList<PersonStatusViewModel> currentData = this.Data;
                this.uiServices.DispatcherService.BeginInvoke(
                                                              bl =>
                                                                  {
                                                                      bl.AddingNew -= this.AddNewRow;
                                                                  },
                                                              currentData);
            }

            // Runs off the UI thread; an exception here reaches OnDataLoadFailed and the previous
            // Data stays bound.
            IEnumerable<Data.Model.People.PersonStatus> allPersonStatus = this.peopleManager.GetAllPersonStatus(false);
            
            var personStatusViewModels = new List<PersonStatusViewModel>();
            foreach (Data.Model.People.PersonStatus personStatus in allPersonStatus)
            {
                PersonStatusViewModel personStatusVm = this.CreateEmptyPersonStatusViewModel();
                personStatusVm.SetEntity(personStatus);

                personStatusViewModels.Add(personStatusVm);
            }

            // Each refresh builds a fresh list rather than mutating the bound one, so the grid
            // never sees a half-filled collection; OnDataLoaded raises the change notification.
            this.Data = new BindingList<PersonStatusViewModel>(personStatusViewModels);
            // AddingNew has to be wired on every new list, or rows added in the grid would not get
            // a view model with a created entity.
            this.Data.AddingNew += this.AddNewRow;
        }

        private void OnDataLoaded(int? idToFocus)
        {
            if (idToFocus.HasValue)
            {
                // If the requested ID is no longer in the list, for instance because it was
                // deleted meanwhile, focus stays unchanged.
                PersonStatusViewModel personStatus = this.Data.FirstOrDefault(vm => vm.Id == idToFocus.Value);
                if (personStatus != null)
                {
                    this.FocusedPersonStatus = personStatus;
                    // Raised explicitly as well as by Set, so the grid re-reads the focus even
                    // when the same instance is assigned again.
                    this.RaisePropertyChanged(() => this.FocusedPersonStatus);
                }
            }

            this.RaisePropertyChanged(() => this.Data);

            // the data are updated now, hide the loading indicator
            this.IsBusy = false;
        }

        private void OnDataLoadFailed(Exception exception)
        {
            this.IsBusy = false;
            this.InfoBar.SetError(PeopleStrings.PeopleStatusListLoadFailed);
        }

        private PersonStatusViewModel CreateEmptyPersonStatusViewModel()
        {
            return new PersonStatusViewModel(this.peopleManager, this.unitOfWork, this.uiServices);
        }

        private void AddNewRow(object sender, AddingNewEventArgs e)
        {
            PersonStatusViewModel personStatusViewModel = this.CreateEmptyPersonStatusViewModel();
            personStatusViewModel.CreateEntity();
            e.NewObject = personStatusViewModel;
        }

        private void OnCancel()
        {
            this.MessengerInstance.Send(new ModalDialogClosedMessage<PersonStatusListViewModel>(this));
        }

        private void OnDelete()
        {
            if (this.uiServices.MessageBoxService.ShowMessage(
                PeopleStrings.PersonStatusDeleteConfirmation,
                PeopleStrings.PersonStatusDeleteConfirmationHeader,
                System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes)
            {
                var personStatusToDelete = this.FocusedPersonStatus;

                // An Id of 0 marks a row that was never saved, so there is nothing to delete in
                // the store.
                if (personStatusToDelete.Id != 0)
                {
                    // check if the object can be deleted
                    var result = this.peopleManager.CanDeletePersonStatus(personStatusToDelete.Entity);

                    if (!result.IsValid)
                    {
                        // Every validation error is shown, one per line, and the row stays in the
                        // grid.
                        var deleteErrors = string.Join(Environment.NewLine, result.EntityValidationErrors);
                        this.uiServices.MessageBoxService.ShowMessage(deleteErrors);
                        return;
                    }

                    try
                    {
                        this.peopleManager.DeletePersonStatus(personStatusToDelete.Id);
                        this.unitOfWork.SaveChanges();
                    }
                    catch
                    {
                        // On a failed save the entity's pending changes are reverted, so a later
                        // SaveChanges does not retry the delete; the row stays in the list.
                        this.peopleManager.RevertChanges(personStatusToDelete.Entity);
                        this.uiServices.MessageBoxService.ShowMessage(PeopleStrings.PersonStatusDeleteFailed);
                        return;
                    }
                }
                else
                {
                    // the person status has not been saved yet - revert changes only on the local entity
                    this.peopleManager.RevertChanges(personStatusToDelete.Entity);
                }

                // The row is removed from the grid only once the delete succeeded or the unsaved
                // entity was discarded.
                this.Data.Remove(personStatusToDelete);
            }
        }

        private void RefreshGrid(RefreshViewMessage message)
        {
            // The messenger is shared by several grids, so only messages naming this grid trigger
            // a reload.
            if (message != null && string.Equals(message.GridName, "PersonStatusList"))
            {
                this.RefreshAsync(null);
            }
        }

        private void ValidateRow(GridRowValidationEventArgs args)
        {
            var viewModel = args.Row as PersonStatusViewModel;
            if (viewModel != null)
            {
                args.IsValid = viewModel.Validate();
                // Handled is set so the grid uses this result instead of its own validation; rows
                // of other types are left to the grid.
                args.Handled = true;
                this.InfoBar.ClearInfoBar();
            }
        }

        private void OnCellValueChangingCommand(CellValueChangedEventArgs obj)
        {
            // The warning is shown only for saved statuses that people already hold, because new
            // rows cannot be assigned yet.
            if ((this.FocusedPersonStatus != null) && (this.FocusedPersonStatus.Id != 0)
                && this.peopleManager.PersonContainsStatus(this.FocusedPersonStatus.Entity))
            {
                this.InfoBar.SetWarning(PeopleStrings.EditingAffectsPeopleStatusMessage);
            }
            else
            {
                // we need to clean the message saved in the method above after we change any other status
                this.InfoBar.ClearInfoBar();
            }
        }

        private void CloseInfoBar()
        {
            this.InfoBar.ClearInfoBar();
        }
    }
}
