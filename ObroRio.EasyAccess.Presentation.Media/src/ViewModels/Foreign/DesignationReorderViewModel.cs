/*
 * Lets the user reorder the designations of foreign media for the current locking plan in a modal
 * dialog. RefreshAsync hands LoadMedia to the dispatcher service, which sorts the media by
 * OrderNumber into MediaList; the continuation then notifies the view, and a failure shows an info
 * bar message instead. MoveUp and MoveDown swap the focused item with its neighbour, exchanging
 * both the list position and OrderNumber so the list stays sorted. Save sends only the changed
 * items to the media manager as (original, new) order pairs, commits the unit of work and closes
 * the dialog with this instance, while Cancel closes it with null.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Media;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Media.ViewModels.Foreign
{
    [PhilosophySpecific(Philosophy.Foreign)]
    public class DesignationReorderViewModel : ViewModelBase, IRefreshableGrid
    {
        private readonly IForeignMediaManager foreignMediaManager;
        private readonly ICurrentUserManager currentUserManager;
        private readonly IUnitOfWorkService unitOfWork;
        private readonly IUiServicesFacade uiServices;
        private readonly ILogger logger;
        /// <summary>
        /// Backing field for InfoBarMessage; it stays null until a load failure sets it.
        /// </summary>
        private string infoBarMessage;

        /// <summary>
        /// The info bar starts out visible.
        /// </summary>
        private bool isInfoBarVisible = true;

        public DesignationReorderViewModel(
            IForeignMediaManager foreignMediaManager, ICurrentUserManager currentUserManager, IUnitOfWorkService unitOfWork, IUiServicesFacade uiServices, ILogger logger)
        {
            if (foreignMediaManager == null)
            {
                throw new ArgumentNullException("mediaManager");
            }
            if (currentUserManager == null)
            {
                throw new ArgumentNullException("userManager");
            }
            if (unitOfWork == null)
            {
                throw new ArgumentNullException("unitOfWork");
            }
            if (uiServices == null)
            {
                throw new ArgumentNullException("uiServices");
            }

            this.foreignMediaManager = foreignMediaManager;
            this.currentUserManager = currentUserManager;
            this.unitOfWork = unitOfWork;
            this.uiServices = uiServices;
            this.logger = logger;
            CancelCommand = new SafeRelayCommand(Cancel, this.logger);
            SaveCommand = new SafeRelayCommand(SaveChanges, this.logger);
            MoveUpCommand = new SafeRelayCommand(MoveUp, MoveUpCanExecute);
            MoveDownCommand = new SafeRelayCommand(MoveDown, MoveDownCanExecute);
        }

        /// <summary>
        /// The item the move commands act on; when it is null or not in MediaList, both move guards
        /// return false.
        /// </summary>
        public MediumItemForReorder FocusedItem { get; set; }

        /// <summary>
        /// The whole collection is replaced on every load, and this auto-property raises no change
        /// notification, so RefreshAsync raises it after loading.
        /// </summary>
        public ObservableCollection<MediumItemForReorder> MediaList { get; private set; }

        public SafeRelayCommand SaveCommand { get; }

        public SafeRelayCommand CancelCommand { get; }

        public SafeRelayCommand MoveUpCommand { get; }

        public SafeRelayCommand MoveDownCommand { get; }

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

        public void RefreshAsync(int? idToFocus = default(int?))
        {
            // Busy is set before the load starts; the success continuation clears it after
            // announcing the new MediaList, and OnLoadMediaFailed clears it on error.
            IsBusy = true;

            uiServices.DispatcherService.RunAsyncAndContinue(
                LoadMedia,
                () =>
                {
                    RaisePropertyChanged(() => MediaList);
                    IsBusy = false;
                },
                OnLoadMediaFailed);
        }

        private void LoadMedia()
        {
            // Sorting by OrderNumber makes list index follow ascending order, which
            // SwapEntryPoints relies on to keep order numbers in step with positions.
            MediaList = new ObservableCollection<MediumItemForReorder>(foreignMediaManager
                .GetAllForeignMediaFullDetailsForLockingPlan(currentUserManager.GetCurrentLockingplanId()).Select(x => new MediumItemForReorder(x))
                .OrderBy(x => x.OrderNumber).ToList());
        }

        private void OnLoadMediaFailed(Exception exception)
        {
            // Clears the busy state set by RefreshAsync and forces the info bar visible with the
            // load-failure text.
            IsBusy = false;
            IsInfoBarVisible = true;
            InfoBarMessage = MediaStrings.LoadDesignationsFailedMessage;
        }

        private void Cancel()
        {
            MessengerInstance.Send(new ModalDialogClosedMessage<DesignationReorderViewModel>(null));
        }

        private void SaveChanges()
        {
            // Only items whose OrderNumber differs from OriginalOrderNumber are sent, as
            // (original, new) pairs. Example: orders 1, 2, 3 after moving the third item up give
            // (3, 2) and (2, 3), and the untouched first item is left out, so an unchanged list
            // sends an empty list.
            var orderedMediaList = MediaList.Where(m => (m.OriginalOrderNumber != m.OrderNumber)).Select(m => new Tuple<int, int>(m.OriginalOrderNumber, m.OrderNumber)).ToList();
            foreignMediaManager.UpdateMediumOrder(orderedMediaList);
            unitOfWork.SaveChanges();
            // Passing this as the message parameter marks a save; the media grid's close handler
            // refreshes only for non-null parameters, so Cancel's null closes without a refresh.
            MessengerInstance.Send(new ModalDialogClosedMessage<DesignationReorderViewModel>(this));
        }

        private void MoveDown()
        {
            // Re-evaluates the guard so a missing or stale FocusedItem does nothing.
            if (MoveDownCanExecute())
            {
                var position = MediaList.IndexOf(FocusedItem);
                SwapEntryPoints(position, position + 1);
            }
        }

        private bool MoveDownCanExecute()
        {
            if (FocusedItem == null || MediaList == null)
            {
                return false;
            }
            var position = MediaList.IndexOf(FocusedItem);
            // IndexOf returns -1 for an item not in the list, and the last index is excluded
            // because it has no lower neighbour.
            return (MediaList != null && position >= 0 && position < (MediaList.Count - 1));
        }

        private void MoveUp()
        {
            if (MoveUpCanExecute())
            {
                var position = MediaList.IndexOf(FocusedItem);
                SwapEntryPoints(position, position - 1);
            }
        }

        private bool MoveUpCanExecute()
        {
            if (FocusedItem == null || MediaList == null)
            {
                return false;
            }
            var position = MediaList.IndexOf(FocusedItem);
            // Index 0 is excluded since the first item has no upper neighbour; -1 from IndexOf
            // fails as well.
            return (MediaList != null && position > 0);
        }

        private void SwapEntryPoints(int position, int newPosition)
        {
            // The two OrderNumber values are exchanged before the item is moved, so positions and
            // numbers stay matched. Example: MoveDown at index 1 with numbers 5 and 7 gives the
            // first item 7 and the second 5, then Move puts the first item at index 2, keeping the
            // list ascending.
            var orderNumber = MediaList.ElementAt(position).OrderNumber;
            var newOrderNumber = MediaList.ElementAt(newPosition).OrderNumber;
            MediaList.ElementAt(position).OrderNumber = newOrderNumber;
            MediaList.ElementAt(newPosition).OrderNumber = orderNumber;
            MediaList.Move(position, newPosition);
        }
    }
}
