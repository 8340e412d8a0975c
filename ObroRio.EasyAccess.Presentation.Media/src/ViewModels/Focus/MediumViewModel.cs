/*
 * Focus-edition medium detail view model that loads the medium's access profile, the locking
 * plan's electronic components and the VNT flag, and splits the components into authorized and
 * available lists. LoadDetailsAsync hands LoadData to the dispatcher service and then applies the
 * result through ProcessLoadedData, which sets the profile, the VNT flag, the time profile and the
 * two lists, in that order. When assignments are resolved, ResolveSpecificAssignments reconciles
 * the profile's AllowedComponents with the authorized list and records a job reference change for
 * each component added or removed. Mechanical media load no access profile, so their component
 * lists are neither rebuilt nor reconciled.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Changes;
using ObroRio.EasyAccess.Common.Services.MediaBusinessLogic;
using ObroRio.EasyAccess.Common.Services.SeaNet;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Media.ViewModels.Focus
{
    [PhilosophySpecific(Philosophy.Focus)]
    public class MediumViewModel : StandardAndFocus.MediumViewModel
    {
        private readonly IVntManager vntManager;
        /// <summary>
        /// Backing field for HasVnt, filled from the loaded data rather than queried on each read.
        /// </summary>
        private bool hasVnt;

        public MediumViewModel(
            IMediaManagerStandardAndFocus mediaManagerStandardAndFocus,
            IComponentsManagerStandardAndFocus componentsManagerStandardAndFocus,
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
            IVntManager vntManager,
            ViewModelParameters viewModelParameters = null)
            : base(mediaManagerStandardAndFocus, componentsManagerStandardAndFocus, peopleManager, jobManager, changeHandlerManager, unitOfWork, uiServices, datesValidator, commandBus, currentUserManager, logger, mediaBusinessLogic, viewModelParameters)
        {
            this.vntManager = vntManager;
        }
        public override bool HasVnt
        {
            get { return hasVnt; }
            protected set
            {
                // Change notification is raised only when the value actually changes, so repeated
                // loads with the same result do not re-notify bindings.
                if (hasVnt != value)
                {
                    hasVnt = value;
                    RaisePropertyChanged(() => HasVnt);
                }
            }
        }

        protected override Task ReloadDetails()
        {
            // This method should not be called in the Focus Version
            // because it is required Synchronous call
            // it Should fire a not-implement exception if ever occur
            throw new NotImplementedException("This method should not be implemented");
        }

        /// <summary>
        /// Details load only through this method in this class; ReloadDetails throws instead.
        /// </summary>
        protected override void LoadDetailsAsync(Action doneCallback = null)
        {
            OnLoadDetailsBegin();

            // LoadData is the work step, and its result reaches ProcessLoadedData and then
            // OnLoadDetailsEnd. Failures go to OnLoadDetailFailed, and doneCallback is handed on
            // to the dispatcher unchanged.
            UiServices.DispatcherService.RunAsyncAndContinue(
                            () => LoadData(IsMechanicalMedium),
                            data =>
                            {
                                ProcessLoadedData(data);
                                OnLoadDetailsEnd();
                            },
                            OnLoadDetailFailed,
                            doneCallback);
        }

        protected override void ResolveSpecificAssignments()
        {
            // Check if this medium is a mechanical medium.
            if (CurrentAccessProfile == null)
            {
                return;
            }

            base.ResolveSpecificAssignments();

            // A missing collection is replaced with an empty one so the loops below can read and
            // change it.
            if (CurrentAccessProfile.AllowedComponents == null)
            {
                CurrentAccessProfile.AllowedComponents = new System.Collections.ObjectModel.Collection<ElectronicComponent>();
            }
            // The target state is the set of components currently in the authorized list.
            var endWorkFlowComponents = AuthorizedComponentList.Select(ac => ac.ElectronicComponent).ToList();
            var executionComponents = endWorkFlowComponents;

            //Check if a component has been removed
            foreach (var component in CurrentAccessProfile.AllowedComponents.ToList())
            {
                // Removal loops over a copy made by ToList, since the collection itself changes
                // inside the loop. Example: allowed {A, B} with authorized {B, C} removes A and
                // records its Id as a removed reference.
                if (!executionComponents.Contains(component))
                {
                    CurrentAccessProfile.AllowedComponents.Remove(component);
                    JobTriggeringHandler.RemoveJobReferenceModification(CurrentAccessProfile, (AccessProfile ap) => ap.AllowedComponents, component.Id);
                }
            }
            //Check if a component has been added
            foreach (var component in executionComponents)
            {
                // Continuing the example, C is added and its Id recorded as an added reference,
                // while B is left alone and records nothing.
                if (!CurrentAccessProfile.AllowedComponents.Contains(component))
                {
                    CurrentAccessProfile.AllowedComponents.Add(component);
                    JobTriggeringHandler.AddJobReferenceModification(CurrentAccessProfile, (AccessProfile ap) => ap.AllowedComponents, component.Id);
                }
            }
        }

        private Tuple<AccessProfile, System.Collections.Generic.IEnumerable<Tuple<ElectronicComponent, EntryPoint>>, bool> LoadData(bool isMechanicalMedium)
        {
            // A mechanical medium gets a null profile, which later makes InitializeComponentList
            // return early and leave both lists as they were.
            var accessProfile = isMechanicalMedium ? null : MediaManagerStandardAndFocus.GetMediumAccessProfileWithStandardAndFocusDetails(Entity.Id, false);
            var components = ComponentsManagerStandardAndFocus.GetAllElectronicComponentsWithEntryPointsForCurrentLockingPlan();
            var anyVnt = vntManager.ExistsAnyVntDevice();

            // Bundles profile, components and VNT flag into one result, since the dispatcher
            // continuation receives a single value.
            return new Tuple<AccessProfile, System.Collections.Generic.IEnumerable<Tuple<ElectronicComponent, EntryPoint>>, bool>(accessProfile, components, anyVnt);
        }

        private void ProcessLoadedData(Tuple<AccessProfile, System.Collections.Generic.IEnumerable<Tuple<ElectronicComponent, EntryPoint>>, bool> data)
        {
            CurrentAccessProfile = data.Item1;
            HasVnt = data.Item3;

            // The time profile is set up after CurrentAccessProfile is assigned and before the
            // component lists are filled.
            InitializeMediumTimeProfile();

            InitializeComponentList(data.Item2);
        }

        private void InitializeComponentList(System.Collections.Generic.IEnumerable<Tuple<ElectronicComponent, EntryPoint>> components)
        {
            if (CurrentAccessProfile == null)
            {
                return;
            }

            // Both lists are cleared before filling, so reloading does not duplicate entries.
            AuthorizedComponentList.Clear();
            AvailableComponentList.Clear();

            foreach (var component in components)
            {
                var electronicComponent = component.Item1;
                var availableEntryPoint = component.Item2;
                var item = new ElectronicComponentItem(electronicComponent, ComponentsManager, availableEntryPoint, false, false);

                // A component the profile already allows always goes to the authorized list,
                // whatever its software configuration.
                if (CurrentAccessProfile.AllowedComponents.Contains(component.Item1))
                {
                    AuthorizedComponentList.Add(item);
                }
                else
                {
                    // Components with Online or Remote software configuration that are not already
                    // allowed are left out of the available list, so they cannot be picked here.
                    if (electronicComponent.SwConfigId != SoftwareConfiguration.Online && electronicComponent.SwConfigId != SoftwareConfiguration.Remote)
                        AvailableComponentList.Add(item);
                }
            }

            // Notifications are raised once, after both lists are complete, rather than once per
            // item.
            RaisePropertyChanged(() => AuthorizedComponentList);
            RaisePropertyChanged(() => AvailableComponentList);
        }
    }
}
