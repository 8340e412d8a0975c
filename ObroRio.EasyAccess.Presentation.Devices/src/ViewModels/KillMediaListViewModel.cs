/*
 * Lets the user move media between a list of media not marked IsKilled and a list of killed ones,
 * then writes only the net change when saving. InitializeData loads the current locking plan's
 * media in the background and splits them into AllMedium and ChosenMedium. AssignMedia and
 * UnassignMedia move the grid selections between the two lists and keep addedIds and removedIds as
 * a delta against the loaded state. Save passes both sets to the media manager, commits the unit
 * of work and sends a dialog-closed message. Cancel sends the same message without writing
 * anything. Until InitializeData has completed, both lists are empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

using ObroRio.EasyAccess.Common.Core;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Media;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using GalleTec.Utility.Core.Collections;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Devices.ViewModels
{
    public class KillMediaListViewModel : ViewModelBase, IInfoBarProvider, IAssignmentViewModel
    {
        #region Private Fields

        /// <summary>
        /// Ids of media moved into ChosenMedium that were not killed when loaded. Each move either
        /// cancels an entry in removedIds or adds one here, so an id is never in both sets.
        /// </summary>
        private readonly ISet<int> addedIds = new HashSet<int>();
        private readonly IMediaManager mediaManager;
        private readonly IUnitOfWorkService unitOfWork;
        /// <summary>
        /// Ids of media moved out of ChosenMedium that were killed when loaded; the mirror of
        /// addedIds.
        /// </summary>
        private readonly ISet<int> removedIds = new HashSet<int>();
        private readonly IUiServicesFacade uiServicesFacade;
        private readonly ILogger logger;

        private BindingList<FocusPlusElectronicMedium> allMedium;
        private BindingList<FocusPlusElectronicMedium> chosenMedium;
        /// <summary>
        /// Focused-row handles for the two grids; both are set to -1 after every move.
        /// </summary>
        private int selectedAllMediumFocusedRowHandle;
        private int selectedChosenMediumFocusedRowHandle;

        #endregion Private Fields

        #region Construction

        public KillMediaListViewModel(
            IMediaManager mediaManager,
            IUnitOfWorkService unitOfWork,
            IInfoBarService infoBarService,
            IUiServicesFacade uiServicesFacade,
            ILogger logger)
        {
            this.mediaManager = mediaManager;
            this.unitOfWork = unitOfWork;
            this.uiServicesFacade = uiServicesFacade;
            this.logger = logger;
            InfoBar = infoBarService;

            // Assign and Unassign can execute only while their selection list has items, so
            // clearing a selection after a move disables the command again.
            SaveCommand = new SafeRelayCommand(Save, this.logger);
            AssignMediaCommand = new SafeRelayCommand(AssignMedia, () => SelectedAllMedium.Any());
            UnassignMediaCommand = new SafeRelayCommand(UnassignMedia, () => SelectedChosenMedium.Any());
            CancelCommand = new SafeRelayCommand(Cancel, this.logger);

            // The selection lists are created once and never replaced, so bound views keep the
            // same instances; the two media lists are replaced by InitializeData.
            SelectedAllMedium = new BindingList<FocusPlusElectronicMedium>();
            SelectedChosenMedium = new BindingList<FocusPlusElectronicMedium>();
            chosenMedium = new BindingList<FocusPlusElectronicMedium>();
            AllMedium = new BindingList<FocusPlusElectronicMedium>();
        }

        #endregion Construction

        #region Public Properties

        public ICommand SaveCommand { get; }

        public ICommand CancelCommand { get; }

        public ICommand AssignMediaCommand { get; }

        public ICommand UnassignMediaCommand { get; }

        public BindingList<FocusPlusElectronicMedium> SelectedChosenMedium { get; }

        public BindingList<FocusPlusElectronicMedium> SelectedAllMedium { get; }

        public BindingList<FocusPlusElectronicMedium> ChosenMedium
        {
            get => chosenMedium;
            // The private setter goes through Set so that views bound to the property see the new
            // list that InitializeData assigns.
            private set => Set(() => ChosenMedium, ref chosenMedium, value);
        }

        public BindingList<FocusPlusElectronicMedium> AllMedium
        {
            get => allMedium;
            private set => Set(() => AllMedium, ref allMedium, value);
        }

        public int SelectedChosenMediumFocusedRowHandle
        {
            get => selectedChosenMediumFocusedRowHandle;
            set
            {
                // The notification is raised on every assignment, including when the value has not
                // changed.
                selectedChosenMediumFocusedRowHandle = value;
                RaisePropertyChanged(() => SelectedChosenMediumFocusedRowHandle);
            }
        }

        public int SelectedAllMediumFocusedRowHandle
        {
            get => selectedAllMediumFocusedRowHandle;
            set
            {
                selectedAllMediumFocusedRowHandle = value;
                RaisePropertyChanged(() => SelectedAllMediumFocusedRowHandle);
            }
        }

        public IInfoBarService InfoBar { get; }

        #endregion Public Properties

        #region Public Methods

        public void InitializeData()
        {
            // IsBusy stays true until either the completion or the error continuation runs; both
            // reset it.
            IsBusy = true;
            uiServicesFacade.DispatcherService.RunAsyncAndContinue(
                () =>
                {
                    // Every medium is loaded once and partitioned by IsKilled. For example, five
                    // media with two killed give ChosenMedium 2 items and AllMedium 3, and each
                    // medium lands in exactly one list.
                    var media = mediaManager.GetAllFocusPlusMediaWithFullDetailAccessProfilesForCurrentLockingPlan()
                                            .CastToList();

                    ChosenMedium = new BindingList<FocusPlusElectronicMedium>(media.Where(m => m.IsKilled).ToList());
                    AllMedium = new BindingList<FocusPlusElectronicMedium>(media.Where(m => !m.IsKilled).ToList());
                },
                () => { IsBusy = false; },
                e =>
                {
                    IsBusy = false;
                    // The exception is logged and the user sees only the localized message in the
                    // info bar.
                    ShowErrorMessage(e, MediaStrings.MediumFullJobsPrepareErrorMessage);
                });
        }

        #endregion Public Methods

        #region Private Methods

        private void AssignMedia()
        {
            // Snapshot of the selection; the selection list itself is cleared after the move.
            var selectedMedia = SelectedAllMedium.ToArray();

            // Notifications are suspended during the loop; the ResetBindings calls below then let
            // bound grids refresh once instead of once per item.
            AllMedium.RaiseListChangedEvents = false;
            ChosenMedium.RaiseListChangedEvents = false;
            foreach (var medium in selectedMedia)
            {
                AllMedium.Remove(medium);
                ChosenMedium.Add(medium);

                // If the medium was unassigned earlier in this session, removing it from
                // removedIds cancels that pending change. For example, killed medium 7 is
                // unassigned, giving removedIds {7}, then assigned again, giving removedIds {}, so
                // Save writes nothing for it.
                if (!removedIds.Remove(medium.Id))
                {
                    addedIds.Add(medium.Id);
                }
            }

            AllMedium.RaiseListChangedEvents = true;
            ChosenMedium.RaiseListChangedEvents = true;
            // The reset comes after events are re-enabled so that it reaches the bound grids.
            AllMedium.ResetBindings();
            ChosenMedium.ResetBindings();

            SelectedAllMedium.Clear();
            SelectedAllMediumFocusedRowHandle = -1;
        }

        private void UnassignMedia()
        {
            var selectedMedia = SelectedChosenMedium.ToArray();

            AllMedium.RaiseListChangedEvents = false;
            ChosenMedium.RaiseListChangedEvents = false;
            foreach (var medium in selectedMedia)
            {
                ChosenMedium.Remove(medium);
                AllMedium.Add(medium);

                // Moving back a medium that was assigned in this session drops it from addedIds;
                // otherwise the medium is recorded for un-killing.
                if (!addedIds.Remove(medium.Id))
                {
                    removedIds.Add(medium.Id);
                }
            }

            AllMedium.RaiseListChangedEvents = true;
            ChosenMedium.RaiseListChangedEvents = true;
            AllMedium.ResetBindings();
            ChosenMedium.ResetBindings();

            SelectedChosenMedium.Clear();
            SelectedChosenMediumFocusedRowHandle = -1;
        }

        private void Save()
        {
            // Empty sets skip the update call, but SaveChanges and the closed message always run.
            if (addedIds.Count > 0)
            {
                mediaManager.UpdateIsKilled(addedIds, true);
            }

            if (removedIds.Count > 0)
            {
                mediaManager.UpdateIsKilled(removedIds, false);
            }

            unitOfWork.SaveChanges();
            MessengerInstance.Send(new ModalDialogClosedMessage<KillMediaListViewModel>(this));
        }

        private void Cancel()
        {
            // Closes the dialog without applying addedIds or removedIds.
            MessengerInstance.Send(new ModalDialogClosedMessage<KillMediaListViewModel>(this));
        }

        private void ShowErrorMessage(Exception exception, string message)
        {
            logger.Error(exception, exception.Message);

            InfoBar.SetError(message);
        }

        #endregion Private Methods
    }
}
