/*
 * Shows a grid of UIU devices for the current locking plan and wires two shared shell commands to
 * it. The edit command opens a modal detail dialog for the one selected row. The mutate command
 * synchronizes the selected device. LoadData, called through the base grid class, asks the UIU
 * manager for every device and wraps each one in a row view model made by CreateEmptyViewModel,
 * which hands the grid's services to every row. The constructor registers both commands on the
 * shell commands and Cleanup unregisters them, so the two calls pair up over the grid's lifetime.
 * Synchronization runs while exit is blocked, and each failed step ends with a message box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using ObroRio.EasyAccess.Common.Core;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Model.GarbeRia;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Changes;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.SeaNet;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet.Messaging;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet.Pooling;
using ObroRio.EasyAccess.Data.Model.GarbeRia;
using ObroRio.EasyAccess.Data.ReadStore;
using ObroRio.EasyAccess.Common.Localization.Presentation.GarbeRia;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.GarbeRia.ViewModels
{
    public class UiuGridViewModel : GarbeRiaDevicesGridViewModel<UiuDeviceViewModel, UiuDevice>
    {
        private readonly IUiuManager uiuManager;
        private readonly ISeaNetMessenger garbeRiaMessenger;
        private readonly IUiuDeviceManagerPool garbeRiaDeviceManagerPool;
        private readonly IComponentsManager componentsManager;
        private readonly IChangeHandlerManager changeHandlerManager;
        private readonly ICurrentUserManager currentUserManager;
        private readonly IMediaManager mediaManager;
        private readonly IPreventExitService preventExitService;
        private readonly IUnitOfWorkService unitOfWork;
        private readonly IShellCommands shellCommands;
        private readonly IJobManager jobManager;

        private readonly ICommand expandSubDetailRowCommand;

        /// <summary>
        /// Double-clicking a row runs the shell's edit command, which is the command the
        /// constructor registers the detail dialog handler on.
        /// </summary>
        public override ICommand LeftMouseDoubleClickCommand
        {
            get
            {
                return shellCommands.EditUiuCommand;
            }
        }

        /// <summary>
        /// Only jobManager, unitOfWork, garbeRiaMessenger and shellCommands are null-checked here;
        /// the other services are stored as given and passed on to each row view model.
        /// </summary>
        public UiuGridViewModel(IJobManager jobManager, IUiuManager uiuManager, ISeaNetMessenger garbeRiaMessenger,
            IUiuDeviceManagerPool garbeRiaDeviceManagerPool, IComponentsManager componentsManager,
            IChangeHandlerManager changeHandlerManager, ICurrentUserManager currentUserManager,
            IMediaManager mediaManager, IPreventExitService preventExitService, IUnitOfWorkService unitOfWork,
            IShellCommands shellCommands, IUiServicesFacade uiServices, ILogger logger) : base(currentUserManager, shellCommands, uiServices, logger)
        {
            if (jobManager == null)
                throw new ArgumentNullException(nameof(jobManager));
            if (unitOfWork == null)
                throw new ArgumentNullException(nameof(unitOfWork));
            if (garbeRiaMessenger == null)
                throw new ArgumentNullException(nameof(garbeRiaMessenger));
            if (shellCommands == null) throw new ArgumentNullException(nameof(shellCommands));
            this.jobManager = jobManager;
            this.uiuManager = uiuManager;
            this.garbeRiaMessenger = garbeRiaMessenger;
            this.garbeRiaDeviceManagerPool = garbeRiaDeviceManagerPool;
            this.componentsManager = componentsManager;
            this.changeHandlerManager = changeHandlerManager;
            this.currentUserManager = currentUserManager;
            this.mediaManager = mediaManager;
            this.preventExitService = preventExitService;
            this.unitOfWork = unitOfWork;
            this.shellCommands = shellCommands;


            // The dialog gets the selected row through Single(), which throws unless exactly one
            // item is selected; CanExecuteForSingleSelectedItem is passed as the command's
            // can-execute check.
            var detailViewCommand =
                new SafeRelayCommand(() => MessengerInstance.Send(new OpenModalDialogMessage<UiuDeviceViewModel>("UiuDetail", SelectedItems.Single()))
                    , CanExecuteForSingleSelectedItem);

            // Enabled through CanSynchronize, and runs MutateUiuCommandExecute.
            SafeRelayCommand syncCommand = new SafeRelayCommand(MutateUiuCommandExecute, CanSynchronize);

            expandSubDetailRowCommand =
                new SafeRelayCommand<RowAllowEventArgs>(OnExpandSubDetailRow, Logger);

            // Both handlers go onto the shared shell commands; Cleanup removes both registrations
            // again.
            this.shellCommands.EditUiuCommand.RegisterCommand(detailViewCommand);
            this.shellCommands.MutateUiuCommand.RegisterCommand(syncCommand);
        }

        private void OnExpandSubDetailRow(RowAllowEventArgs args)
        {
        }

        public ICommand ExpandSubDetailRowCommand => this.expandSubDetailRowCommand;

        protected override IList<UiuDeviceViewModel> LoadData()
        {
            // Rows are rebuilt from scratch on each load, one view model per device in the order
            // the manager returns them; an empty result gives an empty list.
            var uius = uiuManager.GetAllUiusForCurrentLockingPlan();
            var uiuViewModels = new List<UiuDeviceViewModel>();
            foreach (var uiuDevice in uius)
            {
                var viewModel = this.CreateEmptyViewModel();
                viewModel.SetEntity(uiuDevice);
                uiuViewModels.Add(viewModel);
            }
            return uiuViewModels;
        }

        protected override void OnDataLoadFailed(Exception e, int? idToFocus)
        {
        }

        /// <summary>
        /// Every row gets the same service instances the grid holds, plus the base class's
        /// UiServices and Logger.
        /// </summary>
        protected override UiuDeviceViewModel CreateEmptyViewModel()
        {
            return new UiuDeviceViewModel(jobManager, uiuManager, garbeRiaMessenger, garbeRiaDeviceManagerPool, componentsManager,
                changeHandlerManager, currentUserManager, mediaManager, unitOfWork, UiServices, Logger);
        }


        public override void Cleanup()
        {
            // The base cleanup runs first, then both shell registrations are removed so the shell
            // commands no longer reach this grid.
            base.Cleanup();
            shellCommands.EditUiuCommand.UnregisterCommand();
            shellCommands.MutateUiuCommand.UnregisterCommand();
        }

        /// <summary>
        /// Resolves the device manager from the pool by the selected id and stops with a message if
        /// there is none or the application is exiting. Then, with exit blocked, it reloads the
        /// device, requires the Programmed status, connects, synchronizes and disconnects.
        /// </summary>
        private async void MutateUiuCommandExecute()
        {
            // Single() needs exactly one selected row, which CanSynchronize requires for the
            // command to be enabled.
            int id = this.SelectedItems.Single().Id;
            IUiuDeviceManager device =
                this.garbeRiaDeviceManagerPool.GetDeviceManager(id) as IUiuDeviceManager;
            if (device == null || this.preventExitService.IsExiting)
            {
                this.UiServices.MessageBoxService.ShowMessage(GarbeRiaDeviceStrings.DeviceNotAvailable);
                return;
            }
            // Disposing the blocker at the end of the using block releases the exit block on every
            // path, including the early returns below.
            using (this.preventExitService.StartBlocking())
            {
                // Reload runs on a thread-pool thread, and the status check below reads the
                // reloaded state of the device manager rather than the row view model
                // CanSynchronize looked at.
                await Task.Run(() => device.Reload());
                if (device.FunctionalStatusId != SeaNetFunctionalStatus.Programmed)
                {
                    this.UiServices.MessageBoxService.ShowMessage(GarbeRiaDeviceStrings.DeviceNotAvailable);
                    return;
                }

                bool connected = await device.TryConnect();
                if (!connected)
                {
                    this.UiServices.MessageBoxService.ShowMessage(GarbeRiaDeviceStrings.ConnectionNotSuccessful);
                    return;
                }
                // A synchronization error is shown but not rethrown, so TryDisconnect below still
                // runs after a failed synchronization.
                try
                {
                    await device.Synchronize();
                }
                catch (Exception)
                {
                    this.UiServices.MessageBoxService.ShowMessage(GarbeRiaDeviceStrings.UnknownSynchronizationError);
                }
                // Reached after a successful or a caught failed synchronization; a failed connect
                // returns before this line.
                await device.TryDisconnect();
            }
        }

        /// <summary>
        /// Example: with two rows selected it returns false at once; one programmed row that is not
        /// synchronizing still needs CurrentUserManager.CanExecute(13002) to pass.
        /// </summary>
        private bool CanSynchronize()
        {
            if (this.SelectedItems.Count != 1)
            {
                return false;
            }
            UiuDeviceViewModel device = this.SelectedItems[0];
            return device.FunctionalStatusId == SeaNetFunctionalStatus.Programmed && !device.IsSynchronizing &&
                   CurrentUserManager.CanExecute(13002);
        }
    }
    
}
