/*
 * Standard-specific medium view model that loads a medium's access profile, the locking plan's
 * electronic components with their entry points and, optionally, the mechanical components the
 * medium may use. It then splits the electronic components into authorized and available lists.
 * LoadData does the loading off the caller's thread, through Task.Run in ReloadDetails or through
 * the dispatcher service in LoadDetailsAsync. ProcessLoadedData then applies the result to the
 * view model. ResolveSpecificAssignments later writes the user's choice back by adding this medium
 * to, or removing it from, each component's profile and recording each change with the
 * job-triggering handler.
 */
namespace ObroRio.EasyAccess.Presentation.Media.ViewModels.Standard
{
	using ObroRio.EasyAccess.Communication.Job;
	using ObroRio.EasyAccess.Common.Core.Philosophy;
	using ObroRio.EasyAccess.Common.Services;
	using ObroRio.EasyAccess.Common.Services.Changes;
	using ObroRio.EasyAccess.Common.Services.MediaBusinessLogic;
	using ObroRio.EasyAccess.Common.Services.Security;
	using ObroRio.EasyAccess.Data.Model.AccessProfiles;
	using ObroRio.EasyAccess.Data.Model.Components;
	using ObroRio.EasyAccess.Data.Model.Media;
	using ObroRio.EasyAccess.Data.WriteStore;
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;
    using ObroRio.EasyAccess.Common.Core.Services;
    using GalaSoft.MvvmLight;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Threading.Tasks;
    using Utility.Logging;

    [PhilosophySpecific(Philosophy.Standard)]
    public class MediumViewModel :
        ObroRio.EasyAccess.Presentation.Media.ViewModels.StandardAndFocus.MediumViewModel
    {
        #region fields

        /// <summary>
        /// Every electronic component of the current locking plan paired with its entry point. It
        /// stays null until ProcessLoadedData runs, and while it is null ResolveSpecificAssignments
        /// does nothing.
        /// </summary>
        private IEnumerable<Tuple<ElectronicComponent, EntryPoint>> completeComponentProfileEntryPointTupleList;
        /// <summary>
        /// Replaced as a whole on each load rather than filled in place.
        /// </summary>
        private ObservableCollection<MechanicalComponentItem> allowedMechanicalComponents;

        #endregion fields

        #region constructors

        public MediumViewModel(
            IMediaManagerStandardAndFocus mediaManagerStandardAndFocus,
            IComponentsManagerStandardAndFocus componentsManagerStandardAndFocus,
            IPeopleManager peopleManager, IJobManager jobManager, IChangeHandlerManager changeHandlerManager,
            IUnitOfWorkService unitOfWork, IUiServicesFacade uiServices,
            IDatesValidator datesValidator, ICommandBus commandBus,
            ICurrentUserManager currentUserManager, ILogger logger,
            IMediaBusinessLogic mediaBusinessLogic, ViewModelParameters viewModelParameters = null) :
            base(
                mediaManagerStandardAndFocus,
                componentsManagerStandardAndFocus,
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
        }

        #endregion constructors

        #region properties

        /// <inheritdoc />
        public ObservableCollection<MechanicalComponentItem> AllowedMechanicalComponents
        {
            get { return this.allowedMechanicalComponents; }
            set
            {
                this.allowedMechanicalComponents = value;
                this.RaisePropertyChanged(() => this.AllowedMechanicalComponents);
            }
        }

        #endregion properties

        #region overrides

        /// <inheritdoc />
        protected override async Task ReloadDetails()
        {
            // LoadData only reads and returns data, so it can run on a pool thread; applying the
            // data happens after the await, on the captured synchronization context if there is
            // one.
            var data =
                await
                    Task.Run(
                        () =>
                            this.LoadData(
                                this.IsMechanicalMedium,
                                this.ShouldShowMechanicalDetails));
            this.ProcessLoadedData(data);
        }

        /// <inheritdoc />
        protected override void LoadDetailsAsync(Action doneCallback = null)
        {
            this.OnLoadDetailsBegin();
            // The dispatcher service receives the load delegate, a continuation that applies the
            // data before raising the end notification, the failure handler and the optional done
            // callback.
            this.UiServices.DispatcherService.RunAsyncAndContinue(
                () => this.LoadData(this.IsMechanicalMedium, this.ShouldShowMechanicalDetails),
                (
                    data =>
                    {
                        this.ProcessLoadedData(data);
                        this.OnLoadDetailsEnd();
                    }),
                this.OnLoadDetailFailed,
                doneCallback);
        }
        
        /// <inheritdoc />
        protected override void ResolveSpecificAssignments()
        {
            if (this.completeComponentProfileEntryPointTupleList == null)
            {
                // nothing to do here if we didnt pull any electronic components
                return;
            }

            // The base assignments are resolved first, and only then are the electronic component
            // profiles synchronized.
            base.ResolveSpecificAssignments();

            // Membership is tested on the component objects themselves, so it depends on
            // ElectronicComponent equality.
            var authorizedComponentList = this.AuthorizedComponentList.Select(ac => ac.ElectronicComponent).ToList();
            foreach (var componentProfileEntryPoint in this.completeComponentProfileEntryPointTupleList)
            {
                // Single throws unless exactly one allowed profile has OwnerTypeId 2; that profile
                // is the one this medium is added to or removed from.
                var profileToAssign =
                    componentProfileEntryPoint.Item1.AllowedAccessProfiles.Single(ap => ap.OwnerTypeId == 2);
                // Example: with components A and B and only A in the authorized list, if B's
                // profile holds this medium it is removed here, and if A's profile lacks it the
                // next branch adds it. Components whose state already matches are left untouched
                // and record no job modification.
                if (!authorizedComponentList.Contains(componentProfileEntryPoint.Item1)
                    && profileToAssign.AssignedMedia.Contains(this.Entity))
                {
                    // The cast requires the entity to be a StandardUseElectronicMedium, the type
                    // AssignedMedia holds.
                    profileToAssign.AssignedMedia.Remove((StandardUseElectronicMedium)this.Entity);
                    this.JobTriggeringHandler.RemoveJobReferenceModification(
                        profileToAssign,
                        ap => ap.AssignedMedia,
                        this.Entity.Id);
                }
                else if (authorizedComponentList.Contains(componentProfileEntryPoint.Item1)
                    && !profileToAssign.AssignedMedia.Contains(this.Entity))
                {
                    profileToAssign.AssignedMedia.Add((StandardUseElectronicMedium)this.Entity);
                    // Recorded by medium id so the change can trigger jobs, mirroring the removal
                    // branch.
                    this.JobTriggeringHandler.AddJobReferenceModification(
                        profileToAssign,
                        ap => ap.AssignedMedia,
                        this.Entity.Id);
                }
            }
        }

        #endregion overrides

        #region methods

        /// <summary>
        /// Mechanical media have no electronic access profile, so the profile is null for them; the
        /// allowed mechanical components are read only when mechanical details are shown.
        /// </summary>
        private Tuple<AccessProfile, IEnumerable<Tuple<ElectronicComponent, EntryPoint>>, List<MechanicalComponentItem>> LoadData(
            bool isMechanicalMedium, bool shouldLoadMechComps)
        {
            // get AccessProfile of current medium
	        var ap = isMechanicalMedium ? null : this.MediaManagerStandardAndFocus
	            .GetMediumAccessProfileWithStandardAndFocusDetails(this.Entity.Id, false);

            // get all electronic components belonging to current lockingplan 
            var electronicComponentWithAppAndEPTupleList = this.ComponentsManagerStandardAndFocus
                .GetAllElectronicComponentsWithAccessProfilesAndEntryPointsForCurrentLockingPlan();

            // Stays empty when mechanical details are off; Item3 of each tuple is the electronic
            // authorization.
            var allowedMechanicalComponentItems = new List<MechanicalComponentItem>();
            if (shouldLoadMechComps)
            {
                allowedMechanicalComponentItems.AddRange(this.MediaManagerStandardAndFocus
                    .GetAllowedMechanicalComponentsForMedium(this.Entity.Id)
                    .Select(almc => new MechanicalComponentItem(almc.Item1, this.ComponentsManager, almc.Item2)
                        { ElectronicAuthorized = almc.Item3 }));
            }

            // ProcessLoadedData reads the items in this order: profile, component and entry point
            // pairs, then mechanical items.
            return new Tuple<AccessProfile, IEnumerable<Tuple<ElectronicComponent, EntryPoint>>, List<MechanicalComponentItem>>
                (ap, electronicComponentWithAppAndEPTupleList, allowedMechanicalComponentItems);
        }

        /// <summary>
        /// Initializes the component list depending on processed AccessProfiles (gained in LoadData())
        /// </summary>
        private void InitializeComponentList()
        {
            // Both lists are emptied first so that a reload does not duplicate items.
            AuthorizedComponentList.Clear();
            AvailableComponentList.Clear();

            foreach (var compProfileEP in this.completeComponentProfileEntryPointTupleList)
            {
                var electronicComponent = compProfileEP.Item1;
                // Authorization is read from the same OwnerTypeId 2 profile that
                // ResolveSpecificAssignments updates, so loading again after a resolve reproduces
                // the saved split.
                var profile = electronicComponent.AllowedAccessProfiles.Single(ap => ap.OwnerTypeId == 2);
                var entryPoint = compProfileEP.Item2;
                var authorized = profile.AssignedMedia.Contains(this.Entity);
                var item = new ElectronicComponentItem(
                    electronicComponent, this.ComponentsManager, entryPoint, false,
                    false);
                if (authorized)
                {
                    this.AuthorizedComponentList.Add(item);
                }
                else
                {
                    this.AvailableComponentList.Add(item);
                }
            }

            // Notifications are raised once per list after the loop, not once per item.
            this.RaisePropertyChanged(() => this.AuthorizedComponentList);
            this.RaisePropertyChanged(() => this.AvailableComponentList);
        }

        private void ProcessLoadedData(Tuple<AccessProfile, IEnumerable<Tuple<ElectronicComponent, EntryPoint>>, List<MechanicalComponentItem>>
            data)
        {
            // The fields are set before InitializeComponentList, which iterates
            // completeComponentProfileEntryPointTupleList; setting that field also lets
            // ResolveSpecificAssignments run.
            this.CurrentAccessProfile = data.Item1;
            this.completeComponentProfileEntryPointTupleList = data.Item2;
            // A new collection is assigned through the property setter so that the change
            // notification fires.
            this.AllowedMechanicalComponents = new ObservableCollection<MechanicalComponentItem>(data.Item3);
            this.InitializeMediumTimeProfile();
            this.InitializeComponentList();
        }

        #endregion methods
    }
}
