/*
 * Drives a dialog in which the user moves electronic components of the current locking plan from
 * an all-components list into an assigned list, then requests a full mutation for the assigned
 * ones. InitializeData loads the components, and after a successful load PreselectComponents moves
 * across any ids given earlier through SetPreselectedComponents. The assign and unassign commands
 * move the current selection between the two lists. PrepareCommand builds one modification per
 * assigned component, optionally preceded by a job number reset. It sends them over the command
 * bus and, on success, closes the dialog through a messenger message.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
using ObroRio.EasyAccess.Common.Localization.Presentation.Components;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.Security.Data;
using ObroRio.EasyAccess.Communication.Job.JobErrors;
using ObroRio.EasyAccess.Communication.ProgrammingDevice;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet.Messaging;
using ObroRio.EasyAccess.Data.Formatters;
using ObroRio.EasyAccess.Data.ReadStore.Components;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Data.WriteStore.Components;
using ObroRio.EasyAccess.Data.WriteStore.Components.FocusPro;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.Utils;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.ViewModels;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Components.ViewModels
{
    public class ComponentsFullJobsTransferViewModel : JobListTransferViewModelBase, IAssignmentViewModel
    {
        private readonly ILogger logger;
        private readonly ICurrentUserManager userManager;
        private readonly IUiServicesFacade uiServicesFacade;
        private readonly IComponentsFullJobsTransferQuery elecComponentsQuery;

        private readonly ICommand assignElectronicComponentCommand;
        private readonly ICommand unassignElectronicComponentCommand;
        private readonly ICommand prepareCommand;
        private readonly ICommandBus commandBus;

        private BindingList<ComponentsFullJobsTransferItem> allElectronicComponents;
        private BindingList<ComponentsFullJobsTransferItem> assignedElectronicComponents;
        private BindingList<ComponentsFullJobsTransferItem> selectedUnassignedElectronicComponents;
        /// <summary>
        /// Backs SelectedAssignedElectronicComponents despite its name. It holds the items selected
        /// in the assigned list, which UnassignElectronicComponentsExecute moves back.
        /// </summary>
        private BindingList<ComponentsFullJobsTransferItem> selectedAllElectronicComponents;

        private bool isItemMutationFinished;

        private bool resetMutationNumbers;

        /// <summary>
        /// Set by SetPreselectedComponents as a deferred id projection. PreselectComponents
        /// enumerates it after the load, so it must be set before loading finishes.
        /// </summary>
        private IEnumerable<int> preselectedComponentIds;

        public ComponentsFullJobsTransferViewModel(
            IDeviceManager deviceManager,
            ILogger logger, IJobManager jobManager,
            IPelriRel pelriRel,
            IFormattersManager formattersManager,
            ICurrentUserManager userManager,
            IUiServicesFacade uiServicesFacade,
            IJobErrorReport jobErrorReport,  
            IComponentsFullJobsTransferQuery componentQuery,
            ICommandBus commandBus) : base(deviceManager, logger, jobManager, pelriRel, formattersManager,
            userManager, uiServicesFacade, jobErrorReport)
        {

            this.logger = logger;
            this.userManager = userManager;
            this.uiServicesFacade = uiServicesFacade;
            elecComponentsQuery = componentQuery;
            this.commandBus = commandBus;

            allElectronicComponents = new BindingList<ComponentsFullJobsTransferItem>();
            assignedElectronicComponents = new BindingList<ComponentsFullJobsTransferItem>();
            selectedAllElectronicComponents = new BindingList<ComponentsFullJobsTransferItem>();
            selectedUnassignedElectronicComponents = new BindingList<ComponentsFullJobsTransferItem>();

            // Each can-execute check reads the current list property, so it follows the new list
            // instances that DoLoadData swaps in.
            assignElectronicComponentCommand =
                new SafeRelayCommand(AssignElectronicComponentsExecute,
                    () => SelectedUnassignedElectronicComponents.Any());
            unassignElectronicComponentCommand =
                new SafeRelayCommand(UnassignElectronicComponentsExecute,
                    () => SelectedAssignedElectronicComponents.Any());
            prepareCommand =
                new SafeRelayCommand(SendFullMutationCommand, () => AssignedElectronicComponents.Any());

            var philosophy = this.userManager.GetCurrentLockingPlanPhilosophy();

            // Reset is offered only for FocusPro plans and enabled only with the job number reset
            // permission. Both values are fixed here, because the properties are get-only.
            MutationNumbersResetAvailable = philosophy == Philosophy.FocusPro;
            MutationNumbersResetEnabled = this.userManager.CanExecute(JobsActions.JobNumberReset);
        }

        private void PreselectComponents()
        {
            using (new BindingListEventsPostponer<ComponentsFullJobsTransferItem>(AllElectronicComponents, 
                AssignedElectronicComponents))
            {
                // Ids with no match in AllElectronicComponents are skipped. A repeated id finds
                // nothing the second time, because the first pass already removed that component,
                // so no component is assigned twice.
                foreach (var preselectedComponentId in preselectedComponentIds)
                {
                    var component = AllElectronicComponents.FirstOrDefault(ec => ec.Id == preselectedComponentId);
                    if (component != null)
                    {
                        AllElectronicComponents.Remove(component);
                        AssignedElectronicComponents.Add(component);
                    }
                }
            }
        }

        private void SendFullMutationCommand()
        {
            // Repeats the emptiness test that PrepareCommand's can-execute also makes, so a direct
            // call with nothing assigned sends no request.
            if (!AssignedElectronicComponents.Any())
            {
                return;
            }

            BusyService.SetCustomHeader(CommonStrings.Saving);
            IsBusy = true;

            var modifications = new List<FullRewriteModification>();
            // Creates one FullRewriteModification per assigned component, and each id is also
            // recorded in the base class's ModifiedEntityList.
            foreach (var finalElect in AssignedElectronicComponents)
            {
                var modif = new FullRewriteModification(ModifiedEntityType.ElectronicComponent,
                    finalElect.Id);

                ModifiedEntityList.Add(finalElect.Id);
                modifications.Add(modif);
            }

            var commands = new List<IRequest>();
            // The reset request is added before the mutation request, so it comes first in the
            // list sent to the bus. For assigned ids 4 and 9 with reset checked, the commands are
            // a reset for ids [4, 9], then a full mutation carrying both modifications.
            if (ResetMutationNumbers)
            {
                var allIds = modifications.Select(mod => mod.ModificationEntityId).ToList();
                var resetMutationNumberReq = new ResetComponentJobNumbersRequest(userManager.GetCurrentLockingplanId(), allIds);

                commands.Add(resetMutationNumberReq);
            }

            var request = new ComponentFullMutationRequest(userManager.GetCurrentLockingplanId(),
                userManager.GetCurrentUserLogin(),
                modifications);

            commands.Add(request);

            // HandleFullMutationFinished receives the bus response and clears the busy state set
            // above.
            commandBus.Send(commands, HandleFullMutationFinished);
        }

        private void HandleFullMutationFinished(IResponse response)
        {
            IsBusy = false;
            // On failure the error is logged and shown, and the method returns before the close
            // message, so the dialog stays open for another attempt.
            if (response is CommandFailResponse)
            {
                var failResponse = (CommandFailResponse)response;
                ShowErrorMessage(failResponse.Exception, ComponentsStrings.ComponentFullMutationPrepareErrorMessage);
                return;
            }

            if (userManager.IsCurrentLockingPlanSeaNet())
            {
                // The synchronize request is sent only when at least one assigned component has a
                // UiuDeviceId.
                if (AssignedElectronicComponents.Any(ite => ite.UiuDeviceId != null))
                {
                    //component mut has been made for SeaNet
                    var uiuSynComponentMsg = new UiuSynchronizeComponentRequest(0, 0);
                    uiServicesFacade.DispatcherService.Invoke(() =>
                    {
                        MessengerInstance.Send(uiuSynComponentMsg);
                    });
                }
            }

            // Closing is signalled by a ModalDialogClosedMessage that carries this instance, sent
            // through the dispatcher service like the synchronize request.
            uiServicesFacade.DispatcherService.Invoke(() =>
            {
                MessengerInstance.Send(new ModalDialogClosedMessage<ComponentsFullJobsTransferViewModel>(this));
            });
        }

        private void UnassignElectronicComponentsExecute()
        {
            // A copy of the selection is iterated, so clearing the selection list afterwards, or
            // changes to it during the move, don't disturb the loop.
            var selected = selectedAllElectronicComponents.ToArray();

            // List-changed events are turned off during the move and replaced by one ResetBindings
            // per list afterwards. Bound views then refresh once rather than once per moved item.
            assignedElectronicComponents.RaiseListChangedEvents = false;
            allElectronicComponents.RaiseListChangedEvents = false;
            foreach (var electComponent in selected)
            {
                assignedElectronicComponents.Remove(electComponent);
                allElectronicComponents.Add(electComponent);
            }

            selectedAllElectronicComponents.Clear();
            assignedElectronicComponents.RaiseListChangedEvents = true;
            allElectronicComponents.RaiseListChangedEvents = true;
            assignedElectronicComponents.ResetBindings();
            allElectronicComponents.ResetBindings();

            RaisePropertyChanged(() => AssignedElectronicComponents);
            RaisePropertyChanged(() => AllElectronicComponents);
            
        }

        private void AssignElectronicComponentsExecute()
        {
            // Mirrors UnassignElectronicComponentsExecute, moving the selected unassigned items
            // into the assigned list and clearing that selection.
            var selected = selectedUnassignedElectronicComponents.ToArray();

            allElectronicComponents.RaiseListChangedEvents = false;
            assignedElectronicComponents.RaiseListChangedEvents = false;
            foreach (var electComponent in selected)
            {
                allElectronicComponents.Remove(electComponent);
                assignedElectronicComponents.Add(electComponent);
            }

            selectedUnassignedElectronicComponents.Clear();
            assignedElectronicComponents.RaiseListChangedEvents = true;
            allElectronicComponents.RaiseListChangedEvents = true;
            assignedElectronicComponents.ResetBindings();
            allElectronicComponents.ResetBindings();

            RaisePropertyChanged(() => AssignedElectronicComponents);
            RaisePropertyChanged(() => AllElectronicComponents);            
        }

        
        private void ShowErrorMessage(Exception exception, string message)
        {
            // The exception must be non-null, because its Message is read for the log entry.
            logger.Error(exception, exception.Message);
            InfoBar.SetError(message);
        }

        protected override void DoLoadData()
        {
            // Replaces both lists with new instances through their setters, so any assignment made
            // before a reload is discarded.
            var query = elecComponentsQuery.GetAllElectronicComponents(userManager.GetCurrentLockingplanId());
            AllElectronicComponents = new BindingList<ComponentsFullJobsTransferItem>(query.ToList());
            AssignedElectronicComponents = new BindingList<ComponentsFullJobsTransferItem>();
        }
        
        protected override void TransferJobs()
        {
        }


        public void SetPreselectedComponents(Data.Model.Components.ElectronicComponent[] preselectedComponents)
        {
            // Select is deferred, so the ids are read from the array only when PreselectComponents
            // enumerates them; a null array throws here.
            preselectedComponentIds = preselectedComponents.Select(ec => ec.Id);
        }

        public BindingList<ComponentsFullJobsTransferItem> AssignedElectronicComponents
        {
            get { return assignedElectronicComponents; }
            set
            {
                assignedElectronicComponents = value;
                RaisePropertyChanged(() => AssignedElectronicComponents);
            }
        }

        public BindingList<ComponentsFullJobsTransferItem> AllElectronicComponents
        {
            get { return allElectronicComponents; }
            set { Set(() => AllElectronicComponents, ref allElectronicComponents, value); }
        }

        public BindingList<ComponentsFullJobsTransferItem> SelectedUnassignedElectronicComponents
        {
            get { return selectedUnassignedElectronicComponents; }
            set { Set(() => SelectedUnassignedElectronicComponents, ref selectedUnassignedElectronicComponents, value); }
        }
        public BindingList<ComponentsFullJobsTransferItem> SelectedAssignedElectronicComponents
        {
            get { return selectedAllElectronicComponents; }
            set { Set(() => SelectedAssignedElectronicComponents, ref selectedAllElectronicComponents, value); }
        }

        /// <summary>
        /// Reset Mutation numbers indicator
        /// </summary>
        public bool ResetMutationNumbers
        {
            get { return resetMutationNumbers; }
            set { Set(ref resetMutationNumbers, value); }
        }

        /// <summary>
        /// Mutation numbers reset availability.
        /// </summary>
        public bool MutationNumbersResetAvailable { get; }

        /// <summary>
        /// Mutation numbers reset activeness.
        /// Active only if user has a permission to reset mutation numbers
        /// </summary>
        public bool MutationNumbersResetEnabled { get; }

        public bool IsItemMutationFinished
        {
            get { return isItemMutationFinished; }
            set { Set(() => IsItemMutationFinished, ref isItemMutationFinished, value); }
        }

        public ICommand AssignElectronicComponentCommand
        {
            get { return assignElectronicComponentCommand; }
        }

        public ICommand UnassignElectronicComponentCommand
        {
            get { return unassignElectronicComponentCommand; }
        }

        public ICommand PrepareCommand
        {
            get { return prepareCommand; }
        }

        public void InitializeData()
        {
            IsBusy = true;
            // The dispatcher service is handed DoLoadData, with OnDataLoaded as the success
            // continuation and OnDataLoadFailed for errors. Busy is set before the call and
            // cleared in either continuation.
            uiServicesFacade.DispatcherService.RunAsyncAndContinue(DoLoadData, OnDataLoaded, OnDataLoadFailed, null);
        }

        private void OnDataLoaded()
        {
            IsBusy = false;
            // Preselection runs only after a successful load, because it looks components up in
            // the freshly loaded AllElectronicComponents.
            PreselectComponents();
        }

        private void OnDataLoadFailed(Exception exception)
        {
            IsBusy = false;
            // A failed load reuses the prepare error text, and the lists keep whatever they held
            // before the call.
            ShowErrorMessage(exception, ComponentsStrings.ComponentFullMutationPrepareErrorMessage);
        }
    }
}
