/*
 * Drives a dialog in which the user moves media items between an available list and a chosen list,
 * then asks for a full rewrite of every chosen medium. A derived class fills the lists in
 * InitializeJobList, which InitializeData runs through the dispatcher service. On success,
 * InitializeData moves the ids given earlier to SetPreselectedMedia into the chosen list, so
 * SetPreselectedMedia must be called before loading finishes. PrepareCommand packs the chosen ids
 * into requests for the command bus; HandleFullMutationFinished then either shows the error or
 * closes the dialog, and for SeaNet plans it also asks for a medium synchronisation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
using ObroRio.EasyAccess.Common.Localization.Presentation.Media;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet.Messaging;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.ReadStore.Media;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Data.WriteStore.Media;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.Services;
using ObroRio.EasyAccess.Presentation.Common.Utils;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Media.ViewModels.Common
{
    public abstract class MediaFullJobsPrepareViewModel : ViewModelBase, IInfoBarProvider, IAssignmentViewModel
    {
        /// <summary>
        /// Activity id passed to CanExecute to decide whether the current user may reset mutation
        /// numbers at all.
        /// </summary>
        private const int ResetMutationNumbersActivity = 7007;

        private readonly IUiServicesFacade uiServicesFacade;
        private readonly ILogger logger;
        private readonly ICommandBus commandBus;
        private BindingList<MediaFullJobsPrepareItem> chosenMedium;
        private BindingList<MediaFullJobsPrepareItem> allMedium;
        private bool resetMutationNumbers;
        /// <summary>
        /// Holds a deferred LINQ projection over the caller's sequence; it is enumerated only when
        /// PreselectMedia runs.
        /// </summary>
        private IEnumerable<int> preselectedMediaIds;

        protected abstract void InitializeJobList();
        protected ICurrentUserManager CurrentUserManager { get; set; }

        /// <summary>
        /// The getter ANDs the stored choice with MutationNumbersResetEnabled, while the setter
        /// stores the raw value. So a ticked box reads false while reset is disabled and reads true
        /// again once the blocking item is unassigned, without the user ticking it again.
        /// </summary>
        public bool ResetMutationNumbers
        {
            get { return resetMutationNumbers && MutationNumbersResetEnabled; }
            set { Set(ref resetMutationNumbers, value); }
        }

        /// <summary>
        /// False without the activity right. On a SeaNet plan it is also false as soon as one
        /// chosen item has IgnoreMutationNumber set. Other plans only need the right.
        /// </summary>
        public bool MutationNumbersResetEnabled
        {
            get
            {
                if (!CurrentUserManager.CanExecute(ResetMutationNumbersActivity))
                    return false;

                if (CurrentUserManager.IsCurrentLockingPlanSeaNet())
                    return !ChosenMedium.Any(m => m.IgnoreMutationNumber);

                return true;
            }
        }

        /// <summary>
        /// Assign and Unassign are enabled only while their selection list has items; Prepare and
        /// Cancel get the logger for their SafeRelayCommand wrapper.
        /// </summary>
        protected MediaFullJobsPrepareViewModel(IInfoBarService infoBarService, IUiServicesFacade uiServicesFacade,
            ILogger logger, ICurrentUserManager currentUserManager, ICommandBus commandBus)
        {
            if(infoBarService == null)
                throw new ArgumentNullException("infoBarService");

            if (uiServicesFacade == null)
                throw new ArgumentNullException("uiServicesFacade");

            if (logger == null)
                throw new ArgumentNullException("logger");

            InfoBar = infoBarService;
            this.uiServicesFacade = uiServicesFacade;
            this.logger = logger;
            this.commandBus = commandBus;
            CurrentUserManager = currentUserManager;

            PrepareCommand = new SafeRelayCommand(SendFullMutationCommand, this.logger);
            AssignMediaCommand = new SafeRelayCommand(AssignMediaExecute, () => SelectedAllMedium.Any());
            UnassignMediaCommand = new SafeRelayCommand(UnassignMediaExecute, () => SelectedChosenMedium.Any());
            CancelCommand = new SafeRelayCommand(CancelExecute, this.logger);

            // All lists exist before any data is loaded, so bindings and the CanExecute checks
            // never see null.
            ModifiedEntityList = new List<int>();
            SelectedAllMedium = new BindingList<MediaFullJobsPrepareItem>();
            SelectedChosenMedium = new BindingList<MediaFullJobsPrepareItem>();
            ChosenMedium = new BindingList<MediaFullJobsPrepareItem>();
            AllMedium = new BindingList<MediaFullJobsPrepareItem>();
        }

        public void SetPreselectedMedia(IEnumerable<IStandardUseElectronicMedium> preselectedMedia)
        {
            preselectedMediaIds = preselectedMedia.Select(m => m.Id);
        }

        /// <summary>
        /// IsBusy stays true until one of the two continuations runs. The success path preselects
        /// before clearing busy; the error path clears busy and reports a generic localized
        /// message.
        /// </summary>
        public void InitializeData()
        {
            IsBusy = true;

            uiServicesFacade.DispatcherService.RunAsyncAndContinue(
                InitializeJobList,
                () =>
                    {
                        PreselectMedia();
                        IsBusy = false;
                    },
                exception =>
                {
                    IsBusy = false;
                    ShowErrorMessage(exception, MediaStrings.MediumFullJobsPrepareErrorMessage);
                },
                null);
        }

        /// <summary>
        /// Suspends list events on both lists for the whole move. Ids missing from AllMedium are
        /// skipped; a repeated id is skipped the second time because its item was already moved.
        /// </summary>
        private void PreselectMedia()
        {
            using (new BindingListEventsPostponer<MediaFullJobsPrepareItem>(AllMedium, ChosenMedium))
            {
                foreach (var preselectedMediaId in preselectedMediaIds)
                {
                    var mediumItem = AllMedium.FirstOrDefault(m => m.Id == preselectedMediaId);

                    if (mediumItem != null)
                    {
                        AllMedium.Remove(mediumItem);
                        ChosenMedium.Add(mediumItem);
                    }
                }
            }
        }

        /// <summary>
        /// The full exception goes only to the log; the info bar shows just the supplied localized
        /// text.
        /// </summary>
        private void ShowErrorMessage(Exception exception, string message)
        {
            logger.Error(exception, exception.Message);
            InfoBar.SetError(message);
        }
        
        
        // ICommand implementations
        public ICommand PrepareCommand { get; set; }
        public ICommand AssignMediaCommand { get; set; }
        public ICommand UnassignMediaCommand { get; set; }
        public ICommand CancelCommand { get; private set; }

        /// <summary>
        /// Does nothing when no medium is chosen. Chosen ids are appended to ModifiedEntityList,
        /// which is not cleared here, so ids add up across repeated runs.
        /// </summary>
        private void SendFullMutationCommand()
        {
            if (ChosenMedium.Any())
            {
                BusyService.SetCustomHeader(CommonStrings.Saving);
                IsBusy = true;

                var modifications = new List<FullRewriteModification>();

                foreach (var chosenMedium in ChosenMedium)
                {
                    var modification = new FullRewriteModification(ModifiedEntityType.ElectronicMedium, chosenMedium.Id);
                    ModifiedEntityList.Add(chosenMedium.Id);
                    modifications.Add(modification);
                }

                var requests = new List<IRequest>();

                // The reset request goes into the list ahead of the full mutation request.
                // Example: chosen ids 4 and 9 with reset on give
                // [ResetMediaJobNumbersRequest(plan, [4, 9]), MediaFullMutationRequest(plan,
                // login, two modifications)].
                if (ResetMutationNumbers)
                {
                    var listOfMediaIds = modifications.Select(mod => mod.ModificationEntityId).ToList();
                    var resetMutationNumbersRequest = new ResetMediaJobNumbersRequest(CurrentUserManager.GetCurrentLockingplanId(), listOfMediaIds);
                    requests.Add(resetMutationNumbersRequest);
                }

                var fullMutationRequest = new MediaFullMutationRequest(CurrentUserManager.GetCurrentLockingplanId(),
                    CurrentUserManager.GetCurrentUserLogin(),
                    modifications);
                requests.Add(fullMutationRequest);

                commandBus.Send(requests, HandleFullMutationFinished);
            }
        }

        /// <summary>
        /// Busy is cleared whatever the outcome. On a CommandFailResponse the dialog stays open
        /// with the error shown; any other response closes it.
        /// </summary>
        private void HandleFullMutationFinished(IResponse response)
        {
            IsBusy = false;

            if (response is CommandFailResponse)
            {
                var logResponse = (CommandFailResponse)response;
                ShowErrorMessage(logResponse.Exception, MediaStrings.MediumFullJobsPrepareErrorMessage);
                return;
            }

            var closeMsg = new ModalDialogClosedMessage<MediaFullJobsPrepareViewModel>(this);
            uiServicesFacade.DispatcherService.Invoke(() => MessengerInstance.Send(closeMsg));

            // Only the first id in ModifiedEntityList is sent for synchronisation, even when
            // several media were rewritten.
            if (CurrentUserManager.IsCurrentLockingPlanSeaNet())
            {
                var message = new VntSynchronizeMediumRequest(ModifiedEntityList.First());
                uiServicesFacade.DispatcherService.Invoke(() => MessengerInstance.Send(message));
            }
        }

        /// <summary>
        /// The selection is copied first so the loop runs over a fixed set. List events are off
        /// during the moves and restored with a single ResetBindings per list. The two property
        /// notifications follow because moving an IgnoreMutationNumber item can change whether
        /// reset is allowed.
        /// </summary>
        private void AssignMediaExecute()
        {
            var selectedAssignMedium = SelectedAllMedium.ToArray();

            AllMedium.RaiseListChangedEvents = false;
            ChosenMedium.RaiseListChangedEvents = false;

            foreach (var item in selectedAssignMedium)
            {
                AllMedium.Remove(item);
                ChosenMedium.Add(item);
            }

            AllMedium.RaiseListChangedEvents = true;
            ChosenMedium.RaiseListChangedEvents = true;

            AllMedium.ResetBindings();
            ChosenMedium.ResetBindings();

            SelectedAllMedium.Clear();

            RaisePropertyChanged(() => MutationNumbersResetEnabled);
            RaisePropertyChanged(() => ResetMutationNumbers);
        }

        /// <summary>
        /// Mirror of AssignMediaExecute: moves the selected chosen items back to AllMedium, which
        /// can re-enable the mutation number reset.
        /// </summary>
        private void UnassignMediaExecute()
        {
            var selectedChosenMedium = SelectedChosenMedium.ToArray();

            AllMedium.RaiseListChangedEvents = false;
            ChosenMedium.RaiseListChangedEvents = false;

            foreach (var item in selectedChosenMedium)
            {
                ChosenMedium.Remove(item);
                AllMedium.Add(item);
            }

            AllMedium.RaiseListChangedEvents = true;
            ChosenMedium.RaiseListChangedEvents = true;

            AllMedium.ResetBindings();
            ChosenMedium.ResetBindings();

            SelectedChosenMedium.Clear();

            RaisePropertyChanged(() => MutationNumbersResetEnabled);
            RaisePropertyChanged(() => ResetMutationNumbers);
        }

        /// <summary>
        /// Closes the dialog without sending any request.
        /// </summary>
        private void CancelExecute()
        {
            MessengerInstance.Send(new ModalDialogClosedMessage<MediaFullJobsPrepareViewModel>(this));
        }


        // Data Binding properties
        public BindingList<MediaFullJobsPrepareItem> SelectedChosenMedium { get; private set; }
        public BindingList<MediaFullJobsPrepareItem> SelectedAllMedium { get; private set; }
        public BindingList<MediaFullJobsPrepareItem> ChosenMedium
        {
            get { return chosenMedium; }
            // Replacing the whole list raises a change notification, so views rebind to the new
            // instance.
            set { Set(() => ChosenMedium, ref chosenMedium, value); }
        }

        public BindingList<MediaFullJobsPrepareItem> AllMedium
        {
            get { return allMedium; }
            set { Set(() => AllMedium, ref allMedium, value); }
        }

        public IInfoBarService InfoBar { get; private set; }

        /// <summary>
        /// Ids of the media sent for rewrite; HandleFullMutationFinished reads the first one for
        /// the SeaNet synchronisation.
        /// </summary>
        public IList<int> ModifiedEntityList { get; private set; }
    }
}
