/*
 * Lets the user reorder the entry points of the current locking plan in a modal dialog.
 * RefreshAsync loads the entry points, wraps each one in an EntryPointItemForReorder and sorts
 * them by order number. MoveUp and MoveDown swap the focused item with its neighbour, exchanging
 * both order numbers and list positions. SaveChanges passes only the changed (Id, OrderNumber)
 * pairs to the manager, commits the unit of work and closes the dialog with this view model, while
 * Cancel closes it with null. Each item keeps its edited order number apart from the entity's, so
 * the entities are left unchanged until the manager is called on save.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using GalaSoft.MvvmLight.Command;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization;
using ObroRio.EasyAccess.Common.Localization.Presentation.Components.EntryPoint;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;
using GetEntryPointsFunc = System.Func<System.Collections.Generic.IEnumerable<ObroRio.EasyAccess.Data.Model.Components.EntryPoint>>;

namespace ObroRio.EasyAccess.Presentation.Components.ViewModels
{
    /// <summary>
    /// Grid row for one entry point; it holds an editable order number next to the read-only data
    /// taken from the entity.
    /// </summary>
    public class EntryPointItemForReorder : ViewModelBase
    {
        private readonly EntryPoint entryPoint;
        private readonly IHierarchyLogic hierarchyLogic;

        public EntryPointItemForReorder(IHierarchyLogic hierarchyLogic, EntryPoint entryPoint) : base()
        {
            if (entryPoint == null)
            {
                throw new ArgumentNullException("entryPoint");
            }

            this.entryPoint = entryPoint;
            // The order number is copied, so later edits change only this field and
            // OriginalOrderNumber keeps reporting the entity's value.
            this.orderNumber = this.entryPoint.OrderNumber;
            this.hierarchyLogic = hierarchyLogic;
        }

        public EntryPoint EntryPoint
        {
            get
            {
                return this.entryPoint;
            }
        }

        public int Id
        {
            get { return entryPoint.Id; }
        }

        public int LockingPlanId
        {
            get { return this.EntryPoint.LockingplanId; }
        }

        public string RoomName
        {
            get { return this.entryPoint.RoomName; }
        }

        public string DoorNumber
        {
            get { return this.entryPoint.DoorNumber; }
        }

        /// <summary>
        /// This and the next three properties ask hierarchyLogic for the name at levels 0, 1, 2 and
        /// 3 of the entry point's hierarchy.
        /// </summary>
        public string PropertyName
        {
            get
            {
                return this.hierarchyLogic.GetHierarchyNameAtLevel(entryPoint, 0);
            }
        }

        public string BuildingName
        {
            get
            {
                return this.hierarchyLogic.GetHierarchyNameAtLevel(entryPoint, 1);
            }
        }

        public string FloorName
        {
            get
            {
                return this.hierarchyLogic.GetHierarchyNameAtLevel(entryPoint, 2);
            }
        }

        public string TenantCompany
        {
            get
            {
                return this.hierarchyLogic.GetHierarchyNameAtLevel(entryPoint, 3);
            }
        }

        /// <summary>
        /// Null when the entry point has no electronic component; CylinderNumber is likewise null
        /// without a mechanical component.
        /// </summary>
        public int? CylinderCode
        {
            get { return this.EntryPoint.ElectronicComponent?.CylinderCode; }
        }

        public int? CylinderNumber
        {
            get { return this.EntryPoint.MechanicalComponent?.CylinderNumber; }
        }

        /// <summary>
        /// Read from the entity, which reordering does not change; SaveChanges compares it with
        /// OrderNumber to find edited rows.
        /// </summary>
        public int OriginalOrderNumber
        {
            get
            {
                return this.entryPoint.OrderNumber;
            }
        }

        private int orderNumber;
        public int OrderNumber
        {
            get { return this.orderNumber; }
            set
            {
                Set(() => this.OrderNumber, ref this.orderNumber, value);
            }
        }
    }

    /// <summary>
    /// Dialog view model that holds the sortable list, the move, save and cancel commands and the
    /// info bar state.
    /// </summary>
    public class EntryPointReorderViewModel : ViewModelBase, IRefreshableGrid
    {
        private readonly IEntryPointsManager entryPointsManager;
        private readonly IUnitOfWorkService unitOfWork;
        private readonly IUiServicesFacade uiServices;
        private readonly IHierarchyLogic hierarchyLogic;
        private readonly ILogger logger;
        private readonly SafeRelayCommand saveCommand;
        private readonly SafeRelayCommand cancelCommand;

        private readonly SafeRelayCommand moveUpCommand;
        private readonly SafeRelayCommand moveDownCommand;

        private string infoBarMessage;
        /// <summary>
        /// The info bar starts out visible.
        /// </summary>
        private bool isInfoBarVisible = true;

        public EntryPointReorderViewModel(IEntryPointsManager entryPointsManager, IUnitOfWorkService unitOfWork,
            IUiServicesFacade uiServices, IHierarchyLogic hierarchyLogic, ILogger logger)
        {
            if (entryPointsManager == null)
            {
                throw new ArgumentNullException("entryPointsManager");
            }

            if (unitOfWork == null)
            {
                throw new ArgumentNullException("unitOfWork");
            }

            if (uiServices == null)
            {
                throw new ArgumentNullException("uiServices");
            }
            if (hierarchyLogic == null)
            {
                throw new ArgumentNullException("hierarchyLogic");
            }
            this.entryPointsManager = entryPointsManager;
            this.unitOfWork = unitOfWork;
            this.uiServices = uiServices;
            this.hierarchyLogic = hierarchyLogic;
            this.logger = logger;

            this.cancelCommand = new SafeRelayCommand(Cancel, this.logger);
            this.saveCommand = new SafeRelayCommand(SaveChanges, this.logger);

            // The move commands get can-execute predicates, while save and cancel get the logger
            // instead.
            moveUpCommand = new SafeRelayCommand(MoveUp, MoveUpCanExecute);
            moveDownCommand = new SafeRelayCommand(MoveDown, MoveDownCanExecute);
        }

        public SafeRelayCommand SaveCommand
        {
            get { return this.saveCommand; }
        }

        public SafeRelayCommand CancelCommand
        {
            get { return this.cancelCommand; }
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
            get { return this.isInfoBarVisible; }
            set
            {
                Set(() => this.IsInfoBarVisible, ref this.isInfoBarVisible, value);
            }
        }

        public string InfoBarMessage
        {
            get { return this.infoBarMessage; }
            set
            {
                Set(() => this.InfoBarMessage, ref this.infoBarMessage, value);
            }
        }

        public ObservableCollection<EntryPointItemForReorder> EntryPoints { get; private set; }

        /// <summary>
        /// Set from the view; both move commands and their can-execute checks work on this item.
        /// </summary>
        public EntryPointItemForReorder FocusedItem { get; set; }

        private void MoveDown()
        {
            if (!this.MoveDownCanExecute()) return;
            int sourceIndex = this.EntryPoints.IndexOf(this.FocusedItem);

            SwapEntryPoints(sourceIndex, sourceIndex + 1);
        }

        /// <summary>
        /// True only when the focused item is in the list and is not the last one; with 5 items,
        /// index 4 gives false.
        /// </summary>
        private bool MoveDownCanExecute()
        {
            if (this.FocusedItem == null || this.EntryPoints == null) return false;
            int sourceIndex = this.EntryPoints.IndexOf(this.FocusedItem);
            return (this.EntryPoints != null
                && sourceIndex >= 0
                && sourceIndex < this.EntryPoints.Count - 1);
        }

        private void MoveUp()
        {
            if (!this.MoveUpCanExecute()) return;
            int sourceIndex = this.EntryPoints.IndexOf(this.FocusedItem);

            SwapEntryPoints(sourceIndex, sourceIndex - 1);
        }

        /// <summary>
        /// IndexOf returns -1 for an item that is not in the list, so this is true only for items
        /// at index 1 or above.
        /// </summary>
        private bool MoveUpCanExecute()
        {
            if (this.FocusedItem == null || this.EntryPoints == null) return false;
            int sourceIndex = this.EntryPoints.IndexOf(this.FocusedItem);
            return (this.EntryPoints != null
                && sourceIndex > 0);
        }

        /// <summary>
        /// Exchanges the order numbers first and then the positions, which keeps a list sorted by
        /// order number sorted. Example: A at index 2 with order 7 and B at index 3 with order 9
        /// become B with order 7 at index 2 and A with order 9 at index 3.
        /// </summary>
        private void SwapEntryPoints(int position, int newPosition)
        {
            int targetItemOrderNumber = this.EntryPoints.ElementAt(position).OrderNumber;
            int sourceItemOrderNumber = this.EntryPoints.ElementAt(newPosition).OrderNumber;

            this.EntryPoints.ElementAt(position).OrderNumber = sourceItemOrderNumber;
            this.EntryPoints.ElementAt(newPosition).OrderNumber = targetItemOrderNumber;

            this.EntryPoints.Move(position, newPosition);
        }
        /// <summary>
        /// Closing with a null payload persists nothing, and the edited order numbers exist only in
        /// the discarded items.
        /// </summary>
        private void Cancel()
        {
            this.MessengerInstance.Send(new ModalDialogClosedMessage<EntryPointReorderViewModel>(null));
        }

        /// <summary>
        /// Sends only rows whose order number differs from the entity's; one swap yields exactly
        /// two (Id, OrderNumber) pairs, and with no changes an empty list is still passed. The unit
        /// of work is saved before the dialog is closed with this view model.
        /// </summary>
        private void SaveChanges()
        {
            var updatedEntryPoints = this.EntryPoints
                .Where(d => !(d.OriginalOrderNumber == d.OrderNumber))
                .Select(d => new Tuple<int, int>(d.Id, d.OrderNumber))
                .ToList();
            entryPointsManager.UpdateEntryPointOrderNumbers(updatedEntryPoints);
            unitOfWork.SaveChanges();
            this.MessengerInstance.Send(new ModalDialogClosedMessage<EntryPointReorderViewModel>(this));
        }

        #region overrides
        /// <summary>
        /// EntryPoints is replaced inside LoadEntryPoints through its private setter, which raises
        /// no notification, so the continuation raises it and then clears IsBusy.
        /// </summary>
        public void RefreshAsync(int? idToFocus = null)
        {
            this.IsBusy = true;
            this.uiServices.DispatcherService.RunAsyncAndContinue(
                this.LoadEntryPoints,
                () =>
                {
                    this.RaisePropertyChanged(() => this.EntryPoints);
                    this.IsBusy = false;
                },
                this.OnLoadEntryPointsFailed);
        }

        #endregion

        /// <summary>
        /// Items are sorted by their copied order number, ascending; SwapEntryPoints depends on
        /// this order.
        /// </summary>
        private void LoadEntryPoints()
        {
            EntryPoints = new ObservableCollection<EntryPointItemForReorder>(
                this.entryPointsManager.GetEntryPointsForCurrentLockingPlan()
                    .Select(x => new EntryPointItemForReorder(hierarchyLogic, x))
                    .OrderBy(x => x.OrderNumber)
                    .ToList());
        }

        /// <summary>
        /// Clears IsBusy and shows the load failure text in the info bar.
        /// </summary>
        private void OnLoadEntryPointsFailed(Exception exception)
        {
            this.IsBusy = false;
            this.IsInfoBarVisible = true;
            this.InfoBarMessage = EntryPointsStrings.EntryPointsGridLoadFailedInfoBarMessage;
        }
    }
}
