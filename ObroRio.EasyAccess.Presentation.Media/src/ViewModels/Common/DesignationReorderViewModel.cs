/*
 * Loads the designations of the current locking plan that some medium uses, lets the user reorder
 * them, and saves the new order. RefreshAsync marks the model busy and hands LoadDesignations to
 * the dispatcher service. A continuation then announces the replaced Designations collection, and
 * OnLoadDesignationsFailed handles a failed load. The view sets FocusedItem, and the move commands
 * swap its sequential number and list position with a neighbour. SaveChanges writes only the
 * entries whose number differs from the loaded model, commits, and closes the dialog. Cancel
 * closes the dialog with a null payload.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ObroRio.EasyAccess.Common.Localization.Presentation.Media;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Presentation.Common;
using Utility.Logging;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using System.Windows.Input;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Media.ViewModels.Common
{
    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus, Philosophy.FocusPro)]
    public class DesignationReorderViewModel : ViewModelBase, IRefreshableGrid
    {
        private readonly IMediaManager mediaManager;
        private readonly IUnitOfWorkService unitOfWork;
        private readonly IUiServicesFacade uiServices;
        private readonly ILogger logger;
        private readonly IInfoBarService infoBarService;

        private readonly SafeRelayCommand saveCommand;
        private readonly SafeRelayCommand cancelCommand;
        private readonly SafeRelayCommand moveUpCommand;
        private readonly SafeRelayCommand moveDownCommand;

        /// <summary>
        /// Plain auto-property with no change notification. The move commands look up its index in
        /// Designations to find the row to shift.
        /// </summary>
        public DesignationViewModel FocusedItem { get; set; }
        /// <summary>
        /// Starts true, so the info bar is shown from the first load onwards, and
        /// OnLoadDesignationsFailed sets it again when it fills in the message.
        /// </summary>
        private bool isInfoBarVisible = true;
        private string infoBarMessage;

        public bool IsInfoBarVisible
        {
            get => isInfoBarVisible;
            set => Set(() => IsInfoBarVisible, ref isInfoBarVisible, value);
        }

        public string InfoBarMessage
        {
            get => infoBarMessage;
            set => Set(() => InfoBarMessage, ref infoBarMessage, value);
        }
        public ObservableCollection<DesignationViewModel> Designations { get; private set; }
        public DesignationReorderViewModel(IMediaManager mediaManager, IUnitOfWorkService unitOfWork, IUiServicesFacade uiServices, ILogger logger, IInfoBarService infoBarService)
        {
            this.mediaManager = mediaManager;
            this.unitOfWork = unitOfWork;
            this.uiServices = uiServices;
            this.logger = logger;
            this.infoBarService = infoBarService;
            // Cancel and save are built with the logger, while the move commands get can-execute
            // predicates, so they grey out at the ends of the list or when nothing is focused.
            this.cancelCommand = new SafeRelayCommand(Cancel, this.logger);
            this.saveCommand = new SafeRelayCommand(SaveChanges, this.logger);
            this.moveUpCommand = new SafeRelayCommand(MoveUp, MoveUpCanExecute);
            this.moveDownCommand = new SafeRelayCommand(MoveDown, MoveDownCanExecute);
        }


        private void MoveDown()
        {
            // The predicate is checked again here, so a direct call on the last or an unfocused
            // item never reaches SwapDesignations with an out-of-range index.
            if (MoveDownCanExecute())
            {
                var position = Designations.IndexOf(FocusedItem);
                SwapDesignations(position, position + 1);
            }
        }

        /// <summary>
        /// With three items, indexes 0 and 1 pass. Index 2 (the last) and -1 (a focused item not in
        /// the list) are rejected, as is a null list or null focus.
        /// </summary>
        private bool MoveDownCanExecute()
        {
            if (FocusedItem == null || Designations == null)
            {
                return false;
            }
            var position = Designations.IndexOf(FocusedItem);
            return Designations != null && ((position >= 0) && (position < Designations.Count - 1));
        }

        private void MoveUp()
        {
            if (MoveUpCanExecute())
            {
                var position = Designations.IndexOf(FocusedItem);
                SwapDesignations(position, position - 1);
            }
        }

        /// <summary>
        /// Index 0 is rejected because there is nothing above it, and -1 because the focused item
        /// is not in the list.
        /// </summary>
        private bool MoveUpCanExecute()
        {
            if (FocusedItem == null || Designations == null)
            {
                return false;
            }
            var position = Designations.IndexOf(FocusedItem);
            return Designations != null && (position > 0);
        }

        /// <summary>
        /// Swaps the stored numbers and then moves the row, so list order keeps following ascending
        /// numbers even when they are not contiguous. Example: A (10) at index 0 and B (20) at
        /// index 1; moving A down gives A 20 and B 10, then Move(0, 1) puts A at index 1.
        /// </summary>
        private void SwapDesignations(int position, int newPosition)
        {
            int firstSeqNumber = Designations.ElementAt(position).SequentialNumber;
            int secondSeqNumber = Designations.ElementAt(newPosition).SequentialNumber;
            Designations.ElementAt(position).SequentialNumber = secondSeqNumber;
            Designations.ElementAt(newPosition).SequentialNumber = firstSeqNumber;
            Designations.Move(position, newPosition);
        }

        public ICommand SaveCommand => this.saveCommand;

        public ICommand CancelCommand => this.cancelCommand;

        public ICommand MoveUpCommand => this.moveUpCommand;

        public ICommand MoveDownCommand => this.moveDownCommand;

        private void Cancel()
        {
            // The null payload marks the dialog as cancelled; SaveChanges sends this instance
            // instead.
            MessengerInstance.Send(new ModalDialogClosedMessage<DesignationReorderViewModel>(null));
        }

        private void SaveChanges()
        {
            // Builds (Id, SequentialNumber) pairs only for entries whose number differs from the
            // loaded model. One swap yields two pairs, and swapping back yields none.
            List<Tuple<int, int>> designations = Designations.Where(d => d.IsSequentialNumberChanged()).Select(d => new Tuple<int, int>(d.Id, d.SequentialNumber)).ToList();
            // The order update is staged on the manager before the unit of work commits, and the
            // dialog closes only after both calls return.
            mediaManager.UpdateDesignationsOrder(designations);
            unitOfWork.SaveChanges();
            MessengerInstance.Send(new ModalDialogClosedMessage<DesignationReorderViewModel>(this));
        }

        public void RefreshAsync(int? idToFocus = null)
        {
            // IsBusy is set before the work starts and cleared in the continuation on success or
            // in OnLoadDesignationsFailed on failure.
            IsBusy = true;
            uiServices.DispatcherService.RunAsyncAndContinue(
                LoadDesignations,
                () =>
                {
                    // Designations has a private setter that raises nothing, so the new collection
                    // reaches the view only through this notification.
                    RaisePropertyChanged(() => Designations);
                    IsBusy = false;
                },
                OnLoadDesignationsFailed);
        }

        private void LoadDesignations()
        {
            try
            {
                // Codes used by media act as a filter: a designation whose Code is not in this
                // list is left out of the reorder list.
                IEnumerable<string> mediaDesignationList = mediaManager.GetAllDesignationCodesUsedByMediaInLockingPlan();
                // A new collection replaces the old one rather than being filled in place, and it
                // is sorted by SequentialNumber so that list position matches stored order.
                Designations = new ObservableCollection<DesignationViewModel>(
                    mediaManager.GetDesignationsForCurrentLockingPlan()
                        .Where(x => mediaDesignationList.Contains(x.Code))
                        .Select(x => new DesignationViewModel(x))
                        .OrderBy(x => x.SequentialNumber)
                        .ToList());
            }
            catch (Exception ex)
            {
                // Exceptions are handled here by logging and an info-bar error; Designations then
                // keeps its previous value.
                logger.Error(ex, "LoadData failed");
                infoBarService.SetError(MediaStrings.MediaGridLoadFailedInfoBarMessage);
            }
        }

        private void OnLoadDesignationsFailed(Exception exception)
        {
            this.IsBusy = false;
            this.IsInfoBarVisible = true;
            this.InfoBarMessage = MediaStrings.LoadDesignationsFailedMessage;
        }
    }
}
