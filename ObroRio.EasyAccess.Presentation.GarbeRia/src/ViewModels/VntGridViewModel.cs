/*
 * Shows the Vnt devices of the current locking plan in a grid and wires the shell's edit and
 * synchronize commands to it. The constructor registers a relay command with each of the two shell
 * commands, and Cleanup unregisters both. LoadData turns each device from IVntManager into a
 * VntDeviceViewModel built by CreateEmptyViewModel from the services injected here. Editing sends
 * a modal dialog message naming "VntDetail" with the single selected item, and synchronizing
 * starts the synchronization cron unless it is already running.
 */
namespace ObroRio.EasyAccess.Presentation.GarbeRia.ViewModels
{
    using ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet.Crons;
    using ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet.Messaging;
    using ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet.Pooling;
    using ObroRio.EasyAccess.Common.Core.Services;
    using ObroRio.EasyAccess.Common.Services;
    using ObroRio.EasyAccess.Common.Services.Changes;
    using ObroRio.EasyAccess.Common.Services.Security;
    using ObroRio.EasyAccess.Common.Services.SeaNet;
    using ObroRio.EasyAccess.Data.Model.GarbeRia;
    using ObroRio.EasyAccess.Presentation.Common.Commands;
    using ObroRio.EasyAccess.Presentation.Common.Messages;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;
    using Utility.Logging;

    public sealed class VntGridViewModel
        : GarbeRiaDevicesGridViewModel<VntDeviceViewModel, VntDevice>
    {
        private readonly IVntManager vntManager;
        private readonly ISeaNetMessenger garbeRiaMessenger;
        private readonly IVntDeviceManagerPool garbeRiaDeviceManagerPool;
        private readonly IVntSynchronizationCron synchronizationCron;
        private readonly IComponentsManager componentsManager;
        private readonly IChangeHandlerManager changeHandlerManager;
        private readonly IMediaManager mediaManager;
        private readonly IUnitOfWorkService unitOfWork;
        private readonly IJobManager jobManager;
        private readonly IShellCommands shellCommands;

        /// <summary>
        /// Double-click uses the same shell command the constructor registers the edit command
        /// with, so it acts like Edit.
        /// </summary>
        public override ICommand LeftMouseDoubleClickCommand
        {
            get
            {
                return this.shellCommands.EditVntCommand;
            }
        }

        public VntGridViewModel(
            IJobManager jobManager,
            IVntManager vntManager,
            ISeaNetMessenger garbeRiaMessenger,
            IVntDeviceManagerPool garbeRiaDeviceManagerPool,
            IVntSynchronizationCron synchronizationCron,
            IComponentsManager componentsManager,
            IChangeHandlerManager changeHandlerManager,
            IMediaManager mediaManager,
            IUnitOfWorkService unitOfWork,
            ICurrentUserManager currentUserManager,
            IShellCommands shellCommands,
            IUiServicesFacade uiServices,
            Utility.Logging.ILogger logger)
            : base(currentUserManager, shellCommands, uiServices, logger)
        {
            // A null job manager, unit of work or messenger throws ArgumentNullException before
            // any field is set or command registered.
            if (jobManager == null)
            {
                throw new ArgumentNullException("jobManager");
            }

            if (unitOfWork == null)
            {
                throw new ArgumentNullException("unitOfWork");
            }

            if (garbeRiaMessenger == null)
            {
                throw new ArgumentNullException("garbeRiaMessenger");
            }

            this.jobManager = jobManager;
            this.vntManager = vntManager;
            this.garbeRiaMessenger = garbeRiaMessenger;
            this.garbeRiaDeviceManagerPool = garbeRiaDeviceManagerPool;
            this.componentsManager = componentsManager;
            this.changeHandlerManager = changeHandlerManager;
            this.mediaManager = mediaManager;
            this.unitOfWork = unitOfWork;
            this.synchronizationCron = synchronizationCron;
            this.shellCommands = shellCommands;

            // Single() throws unless exactly one item is selected, so execution depends on
            // CanExecuteForSingleSelectedItem as its guard; "VntDetail" matches
            // VntDetailController's service name.
            EasyAccess.Presentation.Common.Commands.SafeRelayCommand editVntCommand =
                new SafeRelayCommand(
                () => this.MessengerInstance.Send(
                    new OpenModalDialogMessage<VntDeviceViewModel>(
                        "VntDetail",
                        this.SelectedItems.Single())),
                this.CanExecuteForSingleSelectedItem);

            // Paired with the UnregisterCommand call in Cleanup.
            this.shellCommands.EditVntCommand.RegisterCommand(editVntCommand);

            // Enabled only while the current user manager allows code 13001; executing goes
            // through SynchronizeVntCommandExecute.
            EasyAccess.Presentation.Common.Commands.SafeRelayCommand synchronizeVntsCommand
                = new SafeRelayCommand(
                () => this.SynchronizeVntCommandExecute(), 
                () => this.CurrentUserManager.CanExecute(13001));

            this.shellCommands.SynchronizeVntsCommand.RegisterCommand(
                synchronizeVntsCommand);
        }

        /// <summary>
        /// Loads the data.
        /// </summary>
        protected override IList<VntDeviceViewModel> LoadData()
        {
            // An empty result gives an empty list, not null.
            var vnts = this.vntManager.GetAllVntsForCurrentLockingPlan();

            var vntViewModels = new List<VntDeviceViewModel>();

            foreach (var vnt in vnts)
            {
                // Each device gets a new view model filled by SetEntity, so no view model is
                // shared between rows.
                var vntViewModel = this.CreateEmptyViewModel();
                vntViewModel.SetEntity(vnt);
                vntViewModels.Add(vntViewModel);
            }

            return vntViewModels;
        }
        /// <summary>
        /// Synchronizes the vnt command execute.
        /// </summary>
        private async void SynchronizeVntCommandExecute()
        {
            // A request made while a run is in progress does nothing instead of starting a second
            // run.
            if (!synchronizationCron.IsSynchronizing)
            {
                await synchronizationCron.StartSynchronization(true);
            }

        }

        protected override void OnDataLoadFailed(Exception e, int? idToFocus)
        {
        }

        /// <summary>
        /// Builds a view model with no entity yet that shares this grid's injected services;
        /// LoadData then calls SetEntity on it.
        /// </summary>
        protected override VntDeviceViewModel CreateEmptyViewModel()
        {
            return new VntDeviceViewModel(
                this.jobManager,
                this.vntManager,
                this.garbeRiaMessenger,
                this.garbeRiaDeviceManagerPool,
                this.componentsManager,
                this.changeHandlerManager,
                this.CurrentUserManager,
                this.mediaManager,
                this.unitOfWork,
                this.UiServices,
                Logger,
                null);
        }

        /// <summary>
        /// Base cleanup runs first, then both shell commands registered in the constructor are
        /// unregistered.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();

            this.shellCommands.EditVntCommand.UnregisterCommand();
            this.shellCommands.SynchronizeVntsCommand.UnregisterCommand();
        }
    }
}
