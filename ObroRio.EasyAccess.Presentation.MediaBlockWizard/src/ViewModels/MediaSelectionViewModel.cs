/*
 * Drives both steps of the media block wizard from one instance. On MediaSelection it loads all
 * electronic media in the background and lets the user move them between an available list and a
 * selected list. On BlockedMediaSummary it loads the components linked to the selected media. When
 * "Save" runs on leaving a step, it clears the selected media's access profiles, denies them on
 * each listed component, marks them lost, sends a lost-medium command with the recorded job
 * modifications, cancels their open jobs and commits the unit of work. Busy-indicator messages
 * bracket each load and the save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Presentation.Common.Wizard;
using GalaSoft.MvvmLight;
using ObroRio.EasyAccess.Common.Services;
using GalaSoft.MvvmLight.Command;
using System.Windows.Input;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Media;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows;
using System.Threading.Tasks;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Utils;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Data.WriteStore.Media;
using ObroRio.EasyAccess.Presentation.Common.Helpers;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using System.Windows.Controls;

namespace ObroRio.EasyAccess.Presentation.MediaBlockWizard.ViewModels
{
    [PhilosophySpecific(Philosophy.FocusPro)]
    public class MediaSelectionViewModel : ObroRio.EasyAccess.Presentation.Common.ViewModels.ViewModelBase, INavigationPage, INotifyPropertyChanged,IJobTriggeringViewModel
    {
        private readonly IMediaManager mediaManager;
        private readonly IComponentsManager componentsManager;
        private readonly IJobManager jobManager;
        private readonly IUnitOfWorkService unitOfWork;
        private IWizardHost wizardhost;
        private readonly IUiServicesFacade uiServices;
        private readonly ICurrentUserManager currentUserManager;
        private readonly ICommandBus commandBus;
        /// <summary>
        /// Null while the summary lookup runs or after it fails; SaveChanges refuses to save while
        /// it is null.
        /// </summary>
        private ObservableCollection<ElectronicComponentItem> blockedElectronicComponents;
        /// <summary>
        /// Set only after a successful media load, so a failed load is retried the next time the
        /// MediaSelection step is entered.
        /// </summary>
        private bool isViewModelInitialized;

        /// <summary>
        /// Items the user has highlighted in the selected and available lists; the two move
        /// commands read their counts to decide whether they can run.
        /// </summary>
        private readonly BindingList<MediumItemViewModel> selectedSelectedMediumList;
        private readonly BindingList<MediumItemViewModel> selectedAvailableMediumList;

        private readonly SafeRelayCommand makeMediumSelectedCommand;
        private readonly SafeRelayCommand makeMediumAvailableCommand;
        public MediaSelectionViewModel(IMediaManager mediaManager, IComponentsManager componentsManager, IJobManager jobManager, IUnitOfWorkService unitOfWork, IUiServicesFacade uiServices, ICurrentUserManager currentUserManager, IInfoBarService infobarService, ICommandBus commandBus, Utility.Logging.ILogger logger)
        {
            this.mediaManager = mediaManager;
            this.componentsManager = componentsManager;
            this.jobManager = jobManager;
            this.unitOfWork = unitOfWork;
            this.uiServices = uiServices;
            this.currentUserManager = currentUserManager;
            InfoBar = infobarService;
            this.commandBus = commandBus;

            // The CanExecute lambdas are evaluated lazily, so they may refer to lists that are
            // assigned further down; each command is enabled only while at least one item is
            // highlighted on its side.
            makeMediumSelectedCommand = new SafeRelayCommand(MakeMediumSelected, () => SelectedAvailableMediumList.Count > 0);
            makeMediumAvailableCommand = new SafeRelayCommand(MakeMediumAvailable, () => SelectedSelectedMediumList.Count > 0);

            selectedSelectedMediumList = new BindingList<MediumItemViewModel>();
            selectedAvailableMediumList = new BindingList<MediumItemViewModel>();
        }

        public IInfoBarService InfoBar { get; private set; }

        private readonly JobTriggeringHandler jobTriggeringHandler = new JobTriggeringHandler();

        public ICollection<IJobModification> JobModifications => jobTriggeringHandler.JobModifications;

        public void ClearJobModifications() => jobTriggeringHandler.Clear();

        /// <summary>
        /// The media to block. InitializeMedia replaces this list, and the summary lookup and every
        /// save step read it.
        /// </summary>
        BindingList<MediumItemViewModel> selectedMediumList;
        public BindingList<MediumItemViewModel> SelectedMediumList => selectedMediumList;

        BindingList<MediumItemViewModel> availableMediumList;
        public BindingList<MediumItemViewModel> AvailableMediumList => availableMediumList;

        public ObservableCollection<ElectronicComponentItem> BlockedElectronicComponents
        {
            get => blockedElectronicComponents;
        }

        public bool NavigatingFrom(WizardContext context)
        {
            // Only the "Save" command persists changes; any other command leaves the step without
            // saving and returns true.
            if (context.ExecutingCommand == "Save")
            {
                MessengerInstance.Send(new UpdateBusyIndicatorState(true, CommonStrings.Saving));
                var result = SaveChanges();
                MessengerInstance.Send(new UpdateBusyIndicatorState(false));
                return result;
            }
            return true;
        }

        public void NavigatingTo(WizardContext context, IWizardHost wizardHost)
        {
            wizardhost = wizardHost;
            InfoBar.ClearInfoBar();
            // The same instance serves both steps, so the lists and the selection carry over from
            // MediaSelection to the summary.
            switch (context.CurrentStep.ServiceName)
            {
                case "MediaSelection":

                    // The first entry shows the busy indicator and starts the load; later entries
                    // only clear the indicator, which keeps the user's existing selection.
                    if (!isViewModelInitialized)
                    {
                        MessengerInstance.Send(new UpdateBusyIndicatorState(true));
                        InitializeMediaSelection();
                    }
                    else
                    {
                        MessengerInstance.Send(new UpdateBusyIndicatorState(false));
                    }
                    break;
                // The summary is recomputed on every entry, so it always reflects the current
                // selected list.
                case "BlockedMediaSummary":
                    InitalizeComponentsForSelectedMediaToDeny();
                    break;
            }
        }
        private void InitializeMediaSelection()
        {
            LoadMediaSelectionDetailsAsync();
        }

        private void InitalizeComponentsForSelectedMediaToDeny()
        {
            // The busy indicator is cleared whether the lookup succeeds or fails; the component
            // list is unset while loading and stays unset on failure.
            blockedElectronicComponents = null;
            RaisePropertyChanged(() => BlockedElectronicComponents);
            Task.Run(() => GetComponentsForDeny()).ContinueWith(task =>
            {
                if (!task.IsFaulted)
                {
                    blockedElectronicComponents = task.Result.ComponentsToDeny;
                    RaisePropertyChanged(() => BlockedElectronicComponents);
                }
                else
                {
                    OnLoadDetailFailed(task.Exception);
                }
                MessengerInstance.Send(new UpdateBusyIndicatorState(false));
            });
        }

        /// <summary>
        /// Collects the ids of the components linked to the selected media, with duplicates
        /// removed; for example, media linked to components {1, 2} and {2, 3} give {1, 2, 3}.
        /// </summary>
        private int[] GetComponentsIdsToDeny()
        {
            var result = new HashSet<int>();
            foreach (var media in selectedMediumList)
            {
                var mediumWithDetail = media.ElectronicMedium as StandardUseElectronicMedium;
                result.UnionWith(mediaManager.GetElectronicComponentIdsForElectronicMedium(mediumWithDetail));
            }
            return result.ToArray();
        }

        /// <summary>
        /// Runs on a background task. Each component comes back paired with a second value, and
        /// both are passed to a new ElectronicComponentItem.
        /// </summary>
        private LoadedData GetComponentsForDeny()
        {
            var componentsToDeny = GetComponentsIdsToDeny();
            var result = componentsManager.GetAllElectronicComponentsWithDeniedMediaWithEntryPointsByComponentsIds(componentsToDeny);
            var viewModels = result.Select(c => new ElectronicComponentItem(c.Item1, componentsManager, c.Item2, false, false));
            var loadedData = new LoadedData
            {
                ComponentsToDeny = new ObservableCollection<ElectronicComponentItem>(viewModels)
            };
            return loadedData;
        }

        private void LoadMediaSelectionDetailsAsync()
        {
            Task.Run(() => LoadMediaSelectionData()).ContinueWith(task =>
            {
                if (task.IsFaulted && task.Exception != null)
                {
                    // Flatten unwraps nested AggregateExceptions, and the first inner exception is
                    // passed on.
                    Exception ex = task.Exception.Flatten().InnerExceptions.First();
                    OnLoadDetailFailed(ex);
                }
                else
                {
                    isViewModelInitialized = true;
                    InitializeMedia(task.Result);
                }
                MessengerInstance.Send(new UpdateBusyIndicatorState(false));
            });
        }

        /// <summary>
        /// Every loaded medium starts on the available side and the selected side starts empty.
        /// Both properties are raised because both list instances are new.
        /// </summary>
        private void InitializeMedia(IEnumerable<Medium> media)
        {
            selectedMediumList = new BindingList<MediumItemViewModel>();
            availableMediumList = new BindingList<MediumItemViewModel>();
            foreach (var medium in media)
            {
                var mediumViewModel = new MediumItemViewModel(medium, mediaManager);
                availableMediumList.Add(mediumViewModel);
            }
            RaisePropertyChanged(() => AvailableMediumList);
            RaisePropertyChanged(() => SelectedMediumList);
        }

        private IEnumerable<Medium> LoadMediaSelectionData()
        {
            return this.mediaManager.GetAllElectronicMediaWithFullDetailAccessProfilesForCurrentLockingPlan();
        }

        private void OnLoadDetailFailed(Exception e)
        {
            MessengerInstance.Send(OpenInfoBarMessage.CreateError(MediaStrings.MediumDetailsLoadFailedInfoBarMessage));
        }

        public ICommand MakeMediumSelectedCommand => makeMediumSelectedCommand;

        public ICommand MakeMediumAvailableCommand => makeMediumAvailableCommand;

        public BindingList<MediumItemViewModel> SelectedSelectedMediumList => selectedSelectedMediumList;

        public BindingList<MediumItemViewModel> SelectedAvailableMediumList => selectedAvailableMediumList;

        /// <summary>
        /// A copy of the highlighted items is moved and the highlight is then cleared, so each item
        /// moves exactly once. For example, highlighting two of five available media leaves three
        /// available and adds two to the selected list.
        /// </summary>
        private void MakeMediumSelected()
        {
            var listWrapper = new List<BindingList<MediumItemViewModel>>();
            listWrapper.Add(AvailableMediumList);
            listWrapper.Add(SelectedMediumList);
            // Both lists stay wrapped in the postponer until the loop and the clearing of the
            // highlight have finished.
            using (new BindingListEventsPostponer<MediumItemViewModel>(listWrapper))
            {
                foreach (var media in SelectedAvailableMediumList.ToList())
                {
                    AvailableMediumList.Remove(media);
                    SelectedMediumList.Add(media);
                }
                SelectedAvailableMediumList.Clear();
            }
        }

        /// <summary>
        /// The mirror of MakeMediumSelected: highlighted selected media are returned to the
        /// available list.
        /// </summary>
        private void MakeMediumAvailable()
        {
            var listWrapper = new List<BindingList<MediumItemViewModel>>();
            listWrapper.Add(AvailableMediumList);
            listWrapper.Add(SelectedMediumList);
            using (new BindingListEventsPostponer<MediumItemViewModel>(listWrapper))
            {
                foreach (var media in SelectedSelectedMediumList.ToList())
                {
                    SelectedMediumList.Remove(media);
                    AvailableMediumList.Add(media);
                }
                SelectedSelectedMediumList.Clear();
            }
        }

        /// <summary>
        /// OfType keeps only StandardUseElectronicMedium instances, so media of other types keep
        /// their profiles and capacity.
        /// </summary>
        private void RemoveAccessProfilesOfSelectedMedia()
        {
            var electronicMedia = this.selectedMediumList.Select(v=>v.ElectronicMedium).OfType<StandardUseElectronicMedium>().ToArray();
            foreach (var electronicMedium in electronicMedia)
            {
                electronicMedium.AccessProfiles.Clear();
                electronicMedium.MediumCapacity.OccupiedBlocks = 0;
            }
        }
        private void BlockMediaOnSelectedComponents()
        {
            foreach (var mediumItemViewModel in selectedMediumList)
            {
                // For each medium, only components that do not yet deny it are taken; a component
                // that already denies medium 7 is skipped, so it gets no duplicate entry and no
                // job modification. ToArray fixes the set before DeniedMedia is changed.
                foreach (var component in this.blockedElectronicComponents.Where(v=>!v.Entity.DeniedMedia.Where(m=>m.Id == mediumItemViewModel.Id).Any()).ToArray())
                {
                    component.Entity.DeniedMedia.Add(mediumItemViewModel.ElectronicMedium);
                    // Each added denial is recorded as a job modification, and GenerateJobs sends
                    // these in its request.
                    jobTriggeringHandler.AddJobReferenceModification(component.Entity, e => e.DeniedMedia, mediumItemViewModel.Id);
                }
            }
        }

        private void SetMediaStatusLost()
        {
            foreach (var m in this.selectedMediumList.Select(vm => vm.ElectronicMedium))
            {
                // A medium with PersonId 5 ends with OldPersonId 5 and PersonId null; a medium
                // without a person keeps its OldPersonId unchanged.
                if (m.PersonId.HasValue)
                {
                    m.OldPersonId = m.PersonId;
                    m.PersonId = null;
                }
                m.MediumManagementStatusId = MediaManagementStatus.Lost;
            }
        }
        private void GenerateJobs()
        {
            // The request carries the current locking plan id, the user login, the shared unit of
            // work and every job modification recorded during the save.
            var request = new LostMediumMutationRequest(currentUserManager.GetCurrentLockingplanId(),
                                          currentUserManager.GetCurrentUserLogin(),
                                          unitOfWork.UnitOfWork,
                                          jobTriggeringHandler.JobModifications);
            var lostMediaTask = commandBus.Send(request);
            // Wait blocks until the command finishes; a faulted task makes Wait throw, and
            // SaveChanges catches that exception.
            lostMediaTask.Wait();
            // A fail response is turned into an exception, so SaveChanges handles it the same way
            // as any other failure.
            if (lostMediaTask.Result is CommandFailResponse)
                throw new Exception((lostMediaTask.Result as CommandFailResponse).Exception.Message);
        }

        private void CancelNotFinishedMediaJobs()
        {
            foreach (var medium in selectedMediumList)
            {
                jobManager.CancelAllExistingJobsForMedium(medium.Id);
            }
        }

        /// <summary>
        /// Entity changes are made first, so that the job modifications exist before GenerateJobs
        /// sends them. The unit of work is committed last, after the jobs are generated and the
        /// open jobs are cancelled.
        /// </summary>
        private bool SaveChanges()
        {
            // The summary must have loaded, because BlockMediaOnSelectedComponents iterates the
            // component list.
            if (blockedElectronicComponents == null)
            {
                InfoBar.SetError(CommonStrings.ErrorMassEditSave);
                return false;
            }
            RemoveAccessProfilesOfSelectedMedia();
            BlockMediaOnSelectedComponents();
            SetMediaStatusLost();
            try
            {
                GenerateJobs();
                CancelNotFinishedMediaJobs();
                unitOfWork.SaveChanges();
                InfoBar.ClearInfoBar();
                return true;
            }
            catch
            {
                InfoBar.SetError(CommonStrings.ErrorMassEditSave);
                return false;
            }
        }

        /// <summary>
        /// Carries the background lookup result, so the continuation can publish the component list
        /// in a single assignment.
        /// </summary>
        private class LoadedData
        {
            public ObservableCollection<ElectronicComponentItem> ComponentsToDeny { get; set; }
        }
    }
}
