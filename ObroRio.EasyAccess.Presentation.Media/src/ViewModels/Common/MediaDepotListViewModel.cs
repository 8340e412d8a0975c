/*
 * Backs an editable grid of media depots. RefreshAsync loads every depot through the media manager
 * in the background, wraps each one in a MediaDepotViewModel and publishes a new BindingList whose
 * AddingNew handler supplies a fresh entity for each row the grid adds. Grid events arrive as
 * commands: row validation is handed to the row's own Validate, cell edits on saved depots that
 * hold media show a warning, and hiding the editor clears the info bar. Delete asks for
 * confirmation, checks whether the depot may be deleted, sends a request through the command bus
 * for saved rows and then removes the row. A RefreshViewMessage naming this grid triggers a
 * reload, and Cancel sends a dialog-closed message.
 */
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Media;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Data.WriteStore.MediaDepot;
using ObroRio.EasyAccess.Presentation.Common;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Media.ViewModels.Common
{
    public class MediaDepotListViewModel : ObroRio.EasyAccess.Presentation.Common.ViewModels.ViewModelBase, IInfoBarProvider, IRefreshableGrid
    {
        private readonly IMediaManager mediaManager;
        private readonly IUnitOfWorkService unitOfWork;
        private readonly IUiServicesFacade uiServices;
        private readonly ICurrentUserManager userManager;
        private readonly ICommandBus commandBus;
        private readonly ILogger logger;

        private MediaDepotViewModel focusedMediaDepot;
        private SafeRelayCommand deleteCommand;
        private SafeRelayCommand cancelCommand;
        public BindingList<MediaDepotViewModel> Data { get; private set; }

        public MediaDepotViewModel FocusedMediaDepot
        {
            get
            {
                return this.focusedMediaDepot;
            }
            set
            {
                if (focusedMediaDepot != value)
                {
                    // New rows are never accepted as focus, so focusing one leaves the previous
                    // depot focused. Null is accepted so that focus can be cleared.
                    if (value == null || !value.IsNew)
                    {
                        focusedMediaDepot = value;
                        RaisePropertyChanged(() => FocusedMediaDepot);
                    }
                }
            }
        }

        public ICommand ValidateRowCommand { get; private set; }

        public ICommand CellValueChangingCommand { get; private set; }
        public SafeRelayCommand HiddenEditorCommand { get; private set; }
        public ICommand CancelCommand
        {
            get
            {
                return this.cancelCommand ?? (this.cancelCommand = new SafeRelayCommand(OnCancel, logger));
            }
        }

        public ICommand DeleteCommand
        {
            get
            {
                // Enabled only while a depot is focused. OnDelete relies on this because it reads
                // FocusedMediaDepot without a null check.
                return this.deleteCommand ?? (this.deleteCommand = new SafeRelayCommand(OnDelete, () => this.FocusedMediaDepot != null));
            }
        }

        public IInfoBarService InfoBar { get; private set; }

        public MediaDepotListViewModel(IMediaManager mediaManager, IUnitOfWorkService unitOfWork, IUiServicesFacade uiServices,
            IInfoBarService infoBarService, ICurrentUserManager userManager, ICommandBus commandBus, ILogger logger)
        {
            // The info bar is used at the end of the constructor, so it is checked before anything
            // is assigned.
            if (infoBarService == null)
            {
                throw new ArgumentNullException(nameof(infoBarService));
                
            }

            this.mediaManager = mediaManager;
            this.unitOfWork = unitOfWork;
            this.uiServices = uiServices;
            this.userManager = userManager;
            this.InfoBar = infoBarService;
            this.commandBus = commandBus;
            this.logger = logger;
            ValidateRowCommand = new SafeRelayCommand<GridRowValidationEventArgs>(ValidateRow, this.logger);
            this.CellValueChangingCommand = new SafeRelayCommand<CellValueChangedEventArgs>(OnCellValueChangingCommand, this.logger);
            HiddenEditorCommand = new SafeRelayCommand(CloseInfoBar, this.logger);
            // Every RefreshViewMessage reaches RefreshGrid, which reloads only when the message
            // names this grid.
            this.MessengerInstance.Register<RefreshViewMessage>(this, RefreshGrid);

            this.InfoBar.ClearInfoBar();
}

        public void RefreshAsync(int? idToFocus)
        {
            // IsBusy is cleared in both OnDataLoaded and OnDataLoadFailed, so the busy state ends
            // whether the load succeeds or fails.
            this.IsBusy = true;
            uiServices.DispatcherService.RunAsyncAndContinue(LoadMediaDepot, () => OnDataLoaded(idToFocus), OnDataLoadFailed, null);
        }

        private void LoadMediaDepot()
        {
            // The old list may still be bound to the grid, so its AddingNew handler is removed
            // through the dispatcher. Once the list is replaced, the old one no longer creates
            // rows.
            if (this.Data != null)
            {
                uiServices.DispatcherService.BeginInvoke(bl => bl.AddingNew -= AddNewRow, this.Data);
            }

            IEnumerable<MediaDepot> allMediaDepot = this.mediaManager.GetAllMediaDepot(false);
            var viewModels = new List<MediaDepotViewModel>();
            foreach (var mediaDepot in allMediaDepot)
            {
                var viewModel = this.CreateEmptyMediaDepotViewModel();
                viewModel.SetEntity(mediaDepot);
                viewModels.Add(viewModel);
            }

            // The grid sees the replacement list only after OnDataLoaded raises PropertyChanged
            // for Data.
            this.Data = new BindingList<MediaDepotViewModel>(viewModels);
            this.Data.AddingNew += AddNewRow;
        }

        private void OnDataLoaded(int? idToFocus)
        {
            if (idToFocus != null)
            {
                // Items are matched by Id. For example, RefreshAsync(5) focuses the depot with Id
                // 5. If that Id is not in the reloaded list, or if the refresh came from
                // RefreshGrid with null, focus is left unchanged.
                var focusedItem = this.Data.FirstOrDefault(vm => vm.Id == idToFocus);
                if (focusedItem != null)
                {
                    this.FocusedMediaDepot = focusedItem;
                    RaisePropertyChanged(() => FocusedMediaDepot);
                }
            }

            RaisePropertyChanged(() => this.Data);
            this.IsBusy = false;
        }

        /// <summary>
        /// The exception itself is not used. The user sees only the localized load-failure message.
        /// </summary>
        private void OnDataLoadFailed(Exception obj)
        {
            this.IsBusy = false;
            this.InfoBar.SetError(MediaStrings.LoadMediaDepotFailedMessage);
        }

        private MediaDepotViewModel CreateEmptyMediaDepotViewModel()
        {
            return new MediaDepotViewModel(this.mediaManager, this.unitOfWork, this.uiServices);
        }

        /// <summary>
        /// Raised by the BindingList when the grid adds a row. Each row gets its own view model
        /// with a newly created entity, and OnDelete treats such a row as unsaved while its Id is
        /// 0.
        /// </summary>
        private void AddNewRow(object sender, AddingNewEventArgs e)
        {
            var newViewModel = this.CreateEmptyMediaDepotViewModel();
            newViewModel.CreateEntity();
            e.NewObject = newViewModel;
        }

        private void OnCancel()
        {
            this.MessengerInstance.Send(new ModalDialogClosedMessage<MediaDepotListViewModel>(this));
        }

        private void OnDelete()
        {
            if (this.uiServices.MessageBoxService.ShowMessage(
                    MediaStrings.MediaDepotDeleteConfirmation,
                    MediaStrings.MediaDepotDeleteConfirmationHeader,
                    MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                var currentItem = this.FocusedMediaDepot;
                // An Id of 0 marks a depot that was never saved. Its changes are only reverted
                // locally, and no request is sent.
                if (currentItem.Id != 0)
                {
                    var result = this.mediaManager.CanDeleteMediaDepot(currentItem.Entity);
                    if (!result.IsValid)
                    {
                        // All validation errors are shown one per line in a single message box.
                        // The deletion then stops, and the list is left unchanged.
                        var errorMessages = string.Join(Environment.NewLine, result.EntityValidationErrors);
                        this.uiServices.MessageBoxService.ShowMessage(errorMessages);
                        return;
                    }

                    try
                    {
                        var request = this.CreateRequest(currentItem.Id);
                        var worker = this.commandBus.Send(request);
                        // Reading Result blocks until the command bus finishes. A
                        // CommandFailResponse is turned into an exception so that it takes the
                        // same path as a thrown failure.
                        var response = worker.Result;
                        if (response is CommandFailResponse)
                        {
                            throw new Exception((response as CommandFailResponse).Exception.Message);
                        }
                    }
                    catch
                    {
                        // On any failure the entity's changes are reverted and the row stays in
                        // the grid.
                        this.mediaManager.RevertChanges(currentItem.Entity);
                        this.uiServices.MessageBoxService.ShowMessage(MediaStrings.MediaDepotDeleteFailed);
                        return;
                    }
                }
                else
                {
                    this.mediaManager.RevertChanges(currentItem.Entity);
                }

                // Reached only after a successful delete of a saved depot, or after reverting an
                // unsaved one.
                this.Data.Remove(currentItem);
            }
        }

        private MediaDepotRequest CreateRequest(int id)
        {
            // The request pairs the depot Id with the current user's locking plan Id.
            int lockingPlanId = userManager.GetCurrentLockingplanId();
            return new MediaDepotRequest(id, lockingPlanId);
        }

        private void RefreshGrid(RefreshViewMessage message)
        {
            // Only a message for "MediaDepotList" reloads the grid, and it passes no Id, so focus
            // is not restored.
            if (message != null && message.GridName == "MediaDepotList")
            {
                RefreshAsync(null);
            }
        }

        private void ValidateRow(GridRowValidationEventArgs args)
        {
            var mediaDepot = args.Row as MediaDepotViewModel;
            if (mediaDepot != null)
            {
                // The row's own Validate result decides whether the grid accepts the row. Handled
                // marks the event as processed. Clearing the info bar also removes any edit
                // warning raised by OnCellValueChangingCommand.
                args.IsValid = mediaDepot.Validate();
                args.Handled = true;
                this.InfoBar.ClearInfoBar();
            }
        }

        private void OnCellValueChangingCommand(CellValueChangedEventArgs obj)
        {
            if (this.focusedMediaDepot != null)
            {
                // The warning appears only for saved depots (Id not 0) that already contain media.
                // It stays until row validation or a hidden editor clears it.
                if (this.focusedMediaDepot.Id != 0 && this.mediaManager.DepotContainsMedia(this.FocusedMediaDepot.Entity))
                {
                    this.InfoBar.SetWarning(MediaStrings.EditingAffectsMediaDepotMessage);
                }
            }
        }

        private void CloseInfoBar()
        {
            // Bound through HiddenEditorCommand, so the info bar is cleared whenever a cell editor
            // closes.
            this.InfoBar.ClearInfoBar();
        }
    }
}
