/*
 * FocusPro-specific details view model for one medium. LoadData gathers access profiles, jobs,
 * blacklisted and allowed electronic components, optionally the allowed mechanical components, and
 * the unfinished job counts into one seven-item tuple. ProcessLoadedData then replaces the bound
 * collections and counts from that tuple. There are two entry points. ReloadDetails awaits
 * LoadData on a thread-pool task. LoadDetailsAsync runs it through the dispatcher service with
 * begin, end and failure hooks. LoadData assigns no bound property, so the loading can run away
 * from the code that applies the results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Media.ViewModels.Common;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Common.Services.Changes;
using ObroRio.EasyAccess.Common.Services.Security;
using Utility.Logging;
using ObroRio.EasyAccess.Common.Services.MediaBusinessLogic;
using ObroRio.EasyAccess.Common.Services.AccessRights;
using System.Runtime.CompilerServices;
using ObroRio.EasyAccess.Data.Model.Components;

namespace ObroRio.EasyAccess.Presentation.Media.ViewModels.FocusPro
{
    [PhilosophySpecific(Philosophy.FocusPro)]
    public class MediumViewModel : Common.MediumViewModel
    {
        private readonly IMediaManager mediaManager;
        private readonly IAccessRightsManager accessRightsManager;
        /// <summary>
        /// Stays empty after a load when ShouldShowMechanicalDetails is false.
        /// </summary>
        private ObservableCollection<MechanicalComponentItem> allowedMechanicalComponents;
        public ObservableCollection<MechanicalComponentItem> AllowedMechanicalComponents
        {
            get { return this.allowedMechanicalComponents; }
            set
            {
                this.allowedMechanicalComponents = value;
                // Raises the notification on every assignment, and ProcessLoadedData always
                // assigns a new collection, so bindings refresh after each load.
                this.RaisePropertyChanged(() => this.AllowedMechanicalComponents);
            }
        }


        public MediumViewModel(IMediaManager mediaManager,
            IComponentsManager componentsManager,
            IAccessRightsManager accessRightsManager,
            IPeopleManager peopleManager,
            IJobManager jobManager,
            IChangeHandlerManager changeHandlerManager,
            IUnitOfWorkService unitOfWork,
            IUiServicesFacade uiServices,
            IDatesValidator datesValidator,
            ICommandBus commandBus,
            ICurrentUserManager currentUserManager,
            ILogger logger,
            IMediaBusinessLogic mediaBusinessLogic,
            ViewModelParameters viewModelParameters = null)
            : base(mediaManager,
                  componentsManager,
                  peopleManager,
                  jobManager,
                  changeHandlerManager,
                  unitOfWork,
                  uiServices,
                  datesValidator,
                  commandBus,
                  currentUserManager,
                  logger,
                  mediaBusinessLogic,
                  viewModelParameters)
        {
            // This check runs only after the base constructor has already received mediaManager.
            if (mediaManager == null)
            {
                throw new ArgumentNullException("mediaManager");
            }

            this.mediaManager = mediaManager;
            this.accessRightsManager = accessRightsManager;
        }

        /// <summary>
        /// The tuple order is fixed by ProcessLoadedData. Items 1 to 5 are access profiles,
        /// blacklisted components, allowed electronic components, jobs and mechanical components.
        /// Items 6 and 7 are the pending and transferred job counts.
        /// </summary>
        private Tuple<ICollection<AccessProfileItem>,
            ICollection<ElectronicComponentItem>,
            ICollection<ElectronicComponentItem>,
            ICollection<TransferViewModelItem>,
            ICollection<MechanicalComponentItem>,
            int,
            int> LoadData(bool shouldLoadMechComps)
        {
            var mediumId = this.Id;

            var allAccessProfileItems = this.mediaManager.GetAccessProfilesInCurrentLockingPlanForMedia(mediumId, true).Select(a => new AccessProfileItem(a)).ToList();

            var jobItems = this.LoadMediumJobItems(mediumId);

            var allBlackListElectronicComponentsItems
                = this.mediaManager.GetBlackListElectronicComponentsForMedium(mediumId)
                                   .Select(elec => new ElectronicComponentItem(elec.Item1, this.ComponentsManager, elec.Item2, false, false)).ToList();

            var allowedElectronicComponents = this.accessRightsManager.GetAllowedElectronicComponentsForMedium(this.Id)
                                                                      .Select(elec => new ElectronicComponentItem(elec.Item1, this.ComponentsManager, elec.Item2, false, false))
                                                                      .ToList();

            var allowedMechanicalComponents = new List<MechanicalComponentItem>();
            // When this is false the list stays empty rather than skipped, so a reload clears
            // mechanical entries left over from an earlier load.
            if (shouldLoadMechComps)
            {
                // Each source entry is a triple. Items 1 and 2 build the MechanicalComponentItem,
                // and item 3 is copied onto ElectronicAuthorized afterwards. For example, an entry
                // whose third value is true yields an item with ElectronicAuthorized true.
                var almcs = this.mediaManager.GetAllowedMechanicalComponentsForMedium(this.Id)
                                             .Select(almc => new Tuple<MechanicalComponentItem, bool>(
                                                             new MechanicalComponentItem(almc.Item1, this.ComponentsManager, almc.Item2),
                                                             almc.Item3))
                                            .ToList();

                almcs.ForEach(m => m.Item1.ElectronicAuthorized = m.Item2);
                allowedMechanicalComponents.AddRange(almcs.Select(i => i.Item1).ToList());
            }

            // Item1 becomes PendingJobs and Item2 becomes TransferredJobs.
            var jobsCount = this.JobManager.GetUnfinishedJobsCountForMedium(mediumId);

            return new Tuple<ICollection<AccessProfileItem>,
                ICollection<ElectronicComponentItem>,
                ICollection<ElectronicComponentItem>,
                ICollection<TransferViewModelItem>,
                ICollection<MechanicalComponentItem>,
                int,
                int>
                (allAccessProfileItems,
                allBlackListElectronicComponentsItems,
                allowedElectronicComponents,
                jobItems,
                allowedMechanicalComponents,
                jobsCount.Item1,
                jobsCount.Item2);
        }

        /// <summary>
        /// Unlike LoadDetailsAsync, this calls no begin, end or failure hook. An exception from
        /// LoadData is rethrown by the await, and ProcessLoadedData is then skipped.
        /// </summary>
        protected override async Task ReloadDetails()
        {
            var loadedData = await Task.Run(() =>
            {
                // ShouldShowMechanicalDetails is read inside the task, so the value at the moment
                // the work runs decides the load.
                return this.LoadData(this.ShouldShowMechanicalDetails);
            });

            this.ProcessLoadedData(loadedData);
        }

        private void ProcessLoadedData(Tuple<ICollection<AccessProfileItem>,
                                            ICollection<ElectronicComponentItem>,
                                            ICollection<ElectronicComponentItem>,
                                            ICollection<TransferViewModelItem>,
                                            ICollection<MechanicalComponentItem>,
                                            int,
                                            int> data)
        {
            // Each collection is replaced by a fresh copy, not cleared and refilled in place.
            this.AccessProfiles = new ObservableCollection<AccessProfileItem>(data.Item1);
            this.BlackListElectronicComponents = new ObservableCollection<ElectronicComponentItem>(data.Item2);
            this.AllowedElectronicComponents = new ObservableCollection<ElectronicComponentItem>(data.Item3);
            this.Jobs = new ObservableCollection<TransferViewModelItem>(data.Item4);
            this.AllowedMechanicalComponents = new ObservableCollection<MechanicalComponentItem>(data.Item5);
            this.PendingJobs = data.Item6;
            this.TransferredJobs = data.Item7;
        }

        protected override void LoadDetailsAsync(Action doneCallback = null)
        {
            // The begin hook fires before any loading is scheduled.
            this.OnLoadDetailsBegin();

            this.UiServices.DispatcherService.RunAsyncAndContinue(
            () =>
            {
                return this.LoadData(this.ShouldShowMechanicalDetails);
            },
            data =>
            {
                this.ProcessLoadedData(data);
                // The end hook fires only after the new data has been applied, so it sees the
                // updated collections.
                this.OnLoadDetailsEnd();
            },
            this.OnLoadDetailFailed,
            doneCallback);
        }
    }
}
