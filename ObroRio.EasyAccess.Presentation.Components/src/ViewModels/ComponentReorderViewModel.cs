/*
 * Backs a dialog for reordering mechanical components, where the user moves the focused item up or
 * down and then saves or cancels. RefreshAsync loads the list in the background, sorted by
 * OrderNumber. Each move swaps OrderNumber values between neighbours and moves the items in the
 * observable collection, so list position and numbers stay in step. Saving sends only changed
 * numbers to the manager and commits the unit of work. Components stays null until a load
 * completes, so both move commands report they cannot execute before then.
 */
using ObroRio.EasyAccess.Common.Core.Services;
using System;
using System.Collections.ObjectModel;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using GalaSoft.MvvmLight.CommandWpf;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using System.Linq;
using Utility.Logging;
using ObroRio.EasyAccess.Common.Localization.Presentation.Components;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Presentation.Common.Messages;

namespace ObroRio.EasyAccess.Presentation.Components.ViewModels
{
    public class ComponentReorderViewModel : ViewModelBase, IRefreshableGrid
    {
        private readonly IComponentsManager componentsManager;
        private readonly IUnitOfWorkService unitOfWork;
        private readonly IUiServicesFacade uiServices;
        private readonly ILogger logger;

        private readonly SafeRelayCommand saveCommand;
        private readonly SafeRelayCommand cancelCommand;
        private readonly SafeRelayCommand moveUpCommand;
        private readonly SafeRelayCommand moveDownCommand;

        private string infoBarMessage;
        private bool isInfoBarVisible = true;

        public ComponentReorderViewModel(IComponentsManager componentsManager, IUnitOfWorkService unitOfWork, IUiServicesFacade uiServices, ILogger logger)
        {
            if (componentsManager == null)
                throw new ArgumentNullException("componentsManager");
            if (unitOfWork == null)
                throw new ArgumentNullException("unitOfWork");
            if (uiServices == null)
                throw new ArgumentNullException("uiServices");

            this.componentsManager = componentsManager;
            this.unitOfWork = unitOfWork;
            this.uiServices = uiServices;
            this.logger = logger;

            // Save and cancel get the logger, while the move commands get a can-execute predicate
            // so they disable at the ends of the list.
            cancelCommand = new SafeRelayCommand(Cancel, this.logger);
            saveCommand = new SafeRelayCommand(SaveChanges, this.logger);
            moveUpCommand = new SafeRelayCommand(MoveUp, MoveUpCanExecute);
            moveDownCommand = new SafeRelayCommand(MoveDown, MoveDownCanExecute);
        }

        public SafeRelayCommand SaveCommand
        {
            get { return saveCommand; }
        }

        public SafeRelayCommand CancelCommand
        {
            get { return cancelCommand; }
        }

        public SafeRelayCommand MoveUpCommand
        {
            get { return moveUpCommand; }
        }

        public SafeRelayCommand MoveDownCommand
        {
            get { return moveDownCommand; }
        }

        public bool IsInfoBarVisible
        {
            get { return isInfoBarVisible; }
            set { Set(() => IsInfoBarVisible, ref isInfoBarVisible, value); }
        }

        public string InfoBarMessage
        {
            get { return infoBarMessage; }
            set { Set(() => InfoBarMessage, ref infoBarMessage, value); }
        }

        /* Properties */

        public ObservableCollection<ComponentItemForReorder> Components { get; private set; }

        /// <summary>
        /// Has no change notification, and the move commands read it each time they run or are
        /// queried.
        /// </summary>
        public ComponentItemForReorder FocusedItem { get; set; }

        #region Commands

        #region MoveDown

        private void MoveDown()
        {
            // The guard is checked again here because the command can be invoked without a prior
            // can-execute query. With three items and focus on index 1, this swaps indexes 1 and
            // 2.
            if (MoveDownCanExecute())
            {
                int currentItemIndex = Components.IndexOf(FocusedItem);

                SwapEntryPoints(currentItemIndex, currentItemIndex + 1);
            }
        }

        private bool MoveDownCanExecute()
        {
            if (FocusedItem == null || Components == null)
                return false;

            int currentItemIndex = Components.IndexOf(FocusedItem);

            // IndexOf returns -1 when FocusedItem is not in the current collection, for example
            // after a reload replaced it. With Count 3, only indexes 0 and 1 can move down.
            return Components != null && currentItemIndex >= 0 && currentItemIndex < Components.Count - 1;
        }

        #endregion

        #region MoveUp

        private void MoveUp()
        {
            if (MoveUpCanExecute())
            {
                int currentItemIndex = Components.IndexOf(FocusedItem);

                SwapEntryPoints(currentItemIndex, currentItemIndex - 1);
            }
        }

        private bool MoveUpCanExecute()
        {
            if (FocusedItem == null || Components == null)
                return false;

            int currentItemIndex = Components.IndexOf(FocusedItem);

            // Both index 0 and the -1 not-found result fail here, so the first item cannot move
            // up.
            return Components != null && currentItemIndex > 0;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// If the items at indexes 0 and 1 have OrderNumbers 10 and 20, the first ends up with 20
        /// and sits at index 1. The numbers are swapped before Move because both indexes refer to
        /// positions before the move. The set of numbers stays the same, so gaps or ties from
        /// loading carry over.
        /// </summary>
        private void SwapEntryPoints(int position, int newPosition)
        {
            int actualSortOrder = Components.ElementAt(position).OrderNumber;
            int newSortOrder = Components.ElementAt(newPosition).OrderNumber;

            Components.ElementAt(position).OrderNumber = newSortOrder;
            Components.ElementAt(newPosition).OrderNumber = actualSortOrder;

            //Sync the UI model
            Components.Move(position, newPosition);
        }

        #endregion

        private void Cancel()
        {
            // A null payload marks a cancelled dialog, while a save sends this view model instead.
            MessengerInstance.Send(new ModalDialogClosedMessage<ComponentReorderViewModel>(
                null));
        }

        private void SaveChanges()
        {
            // Each tuple pairs Id with the new OrderNumber. An item moved back to its starting
            // place is left out, and if nothing changed the list is empty but the update and
            // commit still run.
            var orderNumberChanges = Components
                .Where(d => d.OriginalOrderNumber != d.OrderNumber)
                .Select(d => new Tuple<int, int>(d.Id, d.OrderNumber)).ToList();


            componentsManager.UpdateComponentOrderNumbers(orderNumberChanges);
            // The manager records the changes first, and this commit then persists them, so the
            // order of these two calls matters.
            unitOfWork.SaveChanges();

            MessengerInstance.Send(new ModalDialogClosedMessage<ComponentReorderViewModel>(this));
        }

        #endregion

        #region IRefreshableGrid implementation

        public void RefreshAsync(int? idToFocus = null)
        {
            IsBusy = true;

            // LoadComponents runs through the dispatcher service. On success, PropertyChanged is
            // raised by hand because the Components setter does not notify.
            uiServices.DispatcherService.RunAsyncAndContinue(
                LoadComponents,
                () =>
                {
                    RaisePropertyChanged(() => Components);
                    IsBusy = false;
                },
                OnLoadEntryPointsFailed,
                null);
        }

        #endregion

        private void LoadComponents()
        {
            // Builds each item from the returned pair. OrderBy is stable, so items with equal
            // OrderNumbers keep their source order.
            Components =
                new ObservableCollection<ComponentItemForReorder>(
                    componentsManager.GetAllMechanicalComponentsWithEntryPoints().Select(x => new ComponentItemForReorder(x.Item1, x.Item2)).OrderBy(x => x.OrderNumber).ToList());
        }

        /// <summary>
        /// Clears the busy flag, which the success path would otherwise clear, and shows the
        /// load-failure message in the info bar.
        /// </summary>
        private void OnLoadEntryPointsFailed(Exception exception)
        {
            IsBusy = false;
            IsInfoBarVisible = true;
            InfoBarMessage = ComponentsStrings.ComponentsGridLoadFailedInfoBarMessage;
        }
    }
}
