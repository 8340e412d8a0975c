/*
 * Base view model for a grid of entity view models. Derived classes supply the data loading,
 * empty-row creation, load-failure handling and detail handling. The base loads data through the
 * dispatcher service, swaps in a new Data list and restores the selection by entity Id. A refresh
 * can start from RefreshAsync or from the shell's refresh command registered in the constructor;
 * either way it runs through OnDataLoaded and FindRowsToSelect. IsBusy blocks the can-execute
 * helpers during loads and row expansion, and Cleanup, reached through Dispose, unregisters the
 * shell refresh command.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.Utils;
using GalleTec.Utility.Core.Collections;
using Utility.Logging;
using RefreshFinishedMessage = ObroRio.EasyAccess.Presentation.Common.Messages.RefreshFinishedMessage;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    public abstract class GridViewModelBase<TViewModel> : ViewModelBase, IDisposable, IFocusBehaviorToggle,
        IRefreshableGrid where TViewModel : class, IViewModelWithDetails, IEntityViewModel
    {
        protected readonly ILogger Logger;

        private readonly IShellCommands shellCommands;

        #region MVVM ICommand properties

        private readonly SafeRelayCommand<RowAllowEventArgs> expandRowCommand;
        private readonly SafeRelayCommand<RowAllowEventArgs> collapseRowCommand;
        private readonly SafeRelayCommand<InvalidRowExceptionEventArgs> invalidRowExceptionCommand;

        #endregion

        public abstract ICommand LeftMouseDoubleClickCommand { get; }

        protected IUiServicesFacade UiServices { get; }

        /// <summary>
        /// This instance is kept for the life of the view model: OnDataLoaded clears and refills it
        /// rather than replacing it, and reads its Ids before each reload to restore the selection.
        /// </summary>
        public BindingList<TViewModel> SelectedItems { get; } = new BindingList<TViewModel>();

        protected GridViewModelBase(
            IUiServicesFacade uiServices,
            IShellCommands shellCommands,
            ILogger logger)
        {
            UiServices = uiServices;
            this.shellCommands = shellCommands;
            Logger = logger;

            expandRowCommand = new SafeRelayCommand<RowAllowEventArgs>(OnExpandRow, Logger);
            collapseRowCommand = new SafeRelayCommand<RowAllowEventArgs>(OnCollapseRow, Logger);
            invalidRowExceptionCommand = new SafeRelayCommand<InvalidRowExceptionEventArgs>(OnInvalidRowException, Logger);

            MessengerInstance.Register<ModalDialogClosedMessage<TViewModel>>(this, OnDetailClosed);
            MessengerInstance.Register(this, true, (BackstageOpenedMessage me) => BackstageOpened(me));
            MessengerInstance.Register<RefreshGridRowMessage<TViewModel>>(this, RefreshGridRow);

            // The shell's refresh command is routed to RefreshView so a shell-wide refresh reloads
            // this grid; Cleanup undoes this registration.
            this.shellCommands.RefreshViewCommand.RegisterCommand(new SimpleCommand(RefreshView, null));
        }

        protected abstract TViewModel CreateEmptyViewModel();

        /// <summary>
        /// RefreshAsync calls this through the dispatcher service. The returned list becomes the
        /// new Data, and rows are reselected by matching their Id values.
        /// </summary>
        protected abstract IList<TViewModel> LoadData();

        /// <summary>
        /// Receives the load exception and the Id that RefreshAsync was asked to focus; IsBusy is
        /// already false when this runs.
        /// </summary>
        protected abstract void OnDataLoadFailed(Exception e, int? idToFocus);

        private BindingList<TViewModel> data;

        public BindingList<TViewModel> Data
        {
            get { return data; }
            protected set
            {
                data = value;
                RaisePropertyChanged(() => Data);
            }
        }

        /// <summary>
        /// FindRowsToSelect sets this to true when it finds any row, and OnDataLoaded resets it to
        /// false unless it returned early after focusing the first found row.
        /// </summary>
        public bool SetFirstRow { get; set; }

        #region Selection related fields and methods

        private bool isColumnChooserVisible;

        private TViewModel focusedItem;

        /// <summary>
        /// Notification fires only for a different instance, so after a reload the row with the
        /// same Id still raises a change, because the reloaded rows are new objects.
        /// </summary>
        public virtual TViewModel FocusedItem
        {
            get { return focusedItem; }
            set
            {
                if (!ReferenceEquals(focusedItem, value))
                {
                    focusedItem = value;
                    RaisePropertyChanged(() => FocusedItem);
                }
            }
        }

        public bool IsColumnChooserVisible
        {
            get { return isColumnChooserVisible; }
            set { Set(() => IsColumnChooserVisible, ref isColumnChooserVisible, value); }
        }

        public ICommand ExpandRowCommand => expandRowCommand;

        public ICommand CollapseRowCommand => collapseRowCommand;

        public ICommand InvalidRowExceptionCommand => invalidRowExceptionCommand;

        #endregion

        /// <summary>
        /// True only when exactly one row is selected and that row also passes
        /// CanExecuteForAllSelectedItems.
        /// </summary>
        protected bool CanExecuteForSingleSelectedItem()
        {
            return SelectedItems.Count == 1 && CanExecuteForAllSelectedItems();
        }

        protected bool CanExecuteForAllSelectedItems()
        {
            // Requires a non-empty selection, an idle grid, and no selected row that is busy or
            // IsNew. For example, two saved idle rows pass, but adding one new row makes the check
            // fail.
            return SelectedItems.Count > 0 && !IsBusy && SelectedItems.All(vm => !vm.IsBusy && !vm.IsNew);
        }

        protected virtual bool CanExecute()
        {
            return !IsBusy;
        }

        protected void BackstageOpened(BackstageOpenedMessage me)
        {
            IsColumnChooserVisible = false;
        }

        #region Query command handlers

        protected void OnExpandRow(RowAllowEventArgs args)
        {
            try
            {
                var viewModel = args.Row as TViewModel;
                // IsBusy is raised before expanding and is lowered only by the callback handed to
                // ExpandDetails, so the grid stays busy until the details report completion.
                IsBusy = true;
                viewModel.ExpandDetails(args, () => { IsBusy = false; });
            }
            catch (Exception e)
            {
                Logger.Error($"{this}: OnExpandRow failed. {e}");
            }
        }

        protected void OnCollapseRow(RowAllowEventArgs args)
        {
            try
            {
                var viewModel = args.Row as TViewModel;
                viewModel.CollapseDetails(args);
            }
            catch (Exception e)
            {
                Logger.Error($"{this}: OnCollapseRow failed. {e}");
            }

        }
        #endregion Query command handlers

        #region Event Handlers

        public void Dispose()
        {
            Cleanup();
        }

        public override void Cleanup()
        {
            base.Cleanup();

            // Removes the refresh registration made in the constructor, after the base cleanup has
            // run.
            shellCommands.RefreshViewCommand.UnregisterCommand();
        }

        protected virtual void OnInvalidRowException(InvalidRowExceptionEventArgs args)
        {
            // Only DbUpdateConcurrencyException is handled here; any other exception keeps the
            // grid's default handling.
            if (args?.Exception is DbUpdateConcurrencyException)
            {
                // NoAction together with Handled stops the grid from acting on the error itself;
                // instead an error info bar with a retry button is sent for the first selected
                // row's Id.
                args.ExceptionMode = ExceptionMode.NoAction;

                args.Handled = true;

                var vm = new RetryRefreshViewModel(null, SelectedItems[0].Id, Logger)
                             {
                                 Caption = CommonStrings.ErrorConcurencySaveEntityCaption,
                                 Message = CommonStrings.ErrorConcurencySaveEntity,
                                 ActionText = CommonStrings.ErrorConcurencySaveEntityButtonText
                             };

                MessengerInstance.Send(OpenInfoBarMessage.CreateError("InfoBarMessageWithButton", vm));
            }
        }

        #endregion Event Handlers

        #region Private members
        /// <summary>
        /// Updates the data and restores the selection
        /// </summary>
        /// <param name="loadedData">New data for the grid-view</param>
        /// <param name="idToFocus">The id of the entity that should be selected and focused</param>
        protected virtual void OnDataLoaded(IList<TViewModel> loadedData, int? idToFocus)
        {
            var bindingList = new BindingList<TViewModel>(loadedData);

            // Grids that implement IEditableGrid create new rows through AddNewRow. The handler is
            // moved from the old list to the new one, so only the current list feeds it.
            var editableGrid = this as IEditableGrid;
            if (editableGrid != null)
            {
                if (Data != null)
                    Data.AddingNew -= editableGrid.AddNewRow;

                bindingList.AddingNew += editableGrid.AddNewRow;
            }

            IReadOnlyCollection<int> idsToSelect;
            var selectFirstRowIfNoRowHasBeenSelected = true;

            // An explicit Id takes precedence: that row is selected and focused. Otherwise the
            // current selection's Ids are captured before Data is replaced, because the reloaded
            // rows are new instances matched only by Id, and focus moves only if nothing was
            // selected.
            if (idToFocus != null)
            {
                idsToSelect = new[] { idToFocus.Value };
            }
            else
            {
                idsToSelect = SelectedItems.Select(i => i.Id).ToList();
                selectFirstRowIfNoRowHasBeenSelected = idsToSelect.Count == 0;
            }

            Data = bindingList;

            var rowsToSelect = FindRowsToSelect(idsToSelect);
            // Example: idToFocus 7 with a row of Id 7 in Data selects and focuses that row and
            // returns early, leaving SetFirstRow true. With no idToFocus and prior selection Ids 3
            // and 5, both rows are reselected, focus is left alone and SetFirstRow becomes false.
            if (rowsToSelect.Count > 0)
            {
                // The selection is cleared and refilled inside PostponeEvents, so its list events
                // are held until the block ends.
                using (SelectedItems.PostponeEvents())
                {
                    SelectedItems.Clear();
                    rowsToSelect.ForEach(SelectedItems.Add);
                    if (selectFirstRowIfNoRowHasBeenSelected)
                    {
                        FocusedItem = rowsToSelect.First();
                        return;
                    }
                }
            }

            SetFirstRow = false;
        }

        public void RefreshAsync(int? idToFocus = null)
        {
            // IsBusy stays true until one of the two continuations runs. LoadData goes to the
            // dispatcher service, which calls the first continuation with the loaded list or the
            // second with the exception.
            IsBusy = true;
            UiServices.DispatcherService.RunAsyncAndContinue(LoadData,
                loadedData =>
                {
                    IsBusy = false;
                    // OnDataLoaded runs before RefreshFinishedMessage is queued through
                    // BeginInvoke, so receivers see the new Data and the restored selection.
                    OnDataLoaded(loadedData, idToFocus);
                    // This is needed for AfterMassEdit convert
                    UiServices.DispatcherService.BeginInvoke(() => MessengerInstance.Send(new RefreshFinishedMessage()));
                },
                e =>
                {
                    IsBusy = false;
                    OnDataLoadFailed(e, idToFocus);
                });
        }

        protected virtual IReadOnlyCollection<TViewModel> FindRowsToSelect(IReadOnlyCollection<int> idsToSelect)
        {
            // The result follows the order of idsToSelect and drops Ids that are not in Data, and
            // each Id scans Data linearly. For example, Data Ids 1, 2, 3 and ids 3, 9 give only
            // row 3 and set SetFirstRow to true. With no Data or no ids, an empty array is
            // returned and SetFirstRow is not touched.
            if (Data != null && idsToSelect.Count > 0)
            {
                var foundVmList = idsToSelect.Select(id => Data.FirstOrDefault(vm => vm.Id == id)).Where(vm => vm != null).ToList();
                SetFirstRow = foundVmList.Count > 0;

                return foundVmList;
            }
            else
                return new TViewModel[] {};
        }

        protected abstract void OnDetailClosed(ModalDialogClosedMessage<TViewModel> closedMessage);

        protected abstract void RefreshRowByEntityId(int entityId);

        /// <summary>
        /// Hands a RefreshGridRowMessage for this TViewModel type to the derived class's single-row
        /// refresh.
        /// </summary>
        private void RefreshGridRow(RefreshGridRowMessage<TViewModel> message)
        {
            RefreshRowByEntityId(message.EntityId);
        }

        #endregion

        #region Private slots
        private void RefreshView()
        {
            RefreshAsync();
        }

        #endregion
    }
}
