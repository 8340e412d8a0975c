/*
 * Backs a grid whose rows are devices and mutation media, loaded from the media and device
 * managers, with device rows tagged for connection and syncing state through pelriRel. The
 * constructor registers shell commands and messenger handlers, and Cleanup removes the same set.
 * Device and syncing messages update row view models through the dispatcher and recompute a
 * grid-wide isSyncing flag, which blocks transfer and delete commands while set. A device reported
 * as newly added before Data exists is parked in newAddedDivices and merged on the next LoadData.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Autofac;
using Localization = ObroRio.EasyAccess.Common.Localization;
using GalleTec.Utility.Core.Linq;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Changes;
using ObroRio.EasyAccess.Common.Services.Manipulators;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Communication.ProgrammingDevice;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.ViewModels;
using ObroRio.EasyAccess.Data.DataLayer.Extensions;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Devices.ViewModels
{
    /// <summary>
    /// Each row is one view model type for both kinds of entry; IsDevice tells them apart, and the
    /// code reads DeviceEntity for device rows and MediumEntity for medium rows.
    /// </summary>
    public class DevicesGridViewModel : GridViewModelWithTheSameScope<AbstractDeviceViewModel, Data.Model.Devices.AbstractDevice>
    {
        private readonly IDeviceManager deviceManager;
        private readonly IMediaManager mediaManager;
        private readonly ICurrentUserManager userManager;
        private readonly IJobManager jobManager;
        private readonly IPelriRel pelriRel;

        private readonly IChangeHandlerManager changeHandlerManager;
        private readonly IComponentsManager componentsManager;
        private readonly ICurrentUserManager currentUserManager;
        private readonly IUiServicesFacade uiServices;
        private readonly IUnitOfWorkService unitOfWork;
        private readonly IShellCommands shellCommands;
        private readonly IPreventExitService preventExitService;
        private readonly IEntityManipulator<Data.Model.Devices.AbstractDevice, Int32> dummyManipulator;
        private readonly SafeRelayCommand transferJobsSepCommand;
        private readonly SafeRelayCommand transferJobsMediumCommand;
        /// <summary>
        /// Filled by ReceiveDeviceMessage only while Data is null and drained by LoadData; keyed by
        /// device Id, so a device reported twice before a load is stored once.
        /// </summary>
        private readonly ConcurrentDictionary<Int32, AbstractDeviceViewModel> newAddedDivices;
        private readonly ILifetimeScope scope;
        /// <summary>
        /// True while any row has IsSyncing set; CanTransferJobs and CanDeleteDevices both return
        /// false while it holds. It is recomputed in ApplyDeviceMessage,
        /// ReceiveDeviceSyncingMessage and LoadData.
        /// </summary>
        private Boolean isSyncing;

        #region Overrides of GridViewModelBase<AbstractDeviceViewModel>

        /// <summary>
        /// No command is supplied for double-clicking a row.
        /// </summary>
        public override ICommand LeftMouseDoubleClickCommand { get { return null; } }

        #endregion

        public DevicesGridViewModel(IDeviceManager deviceManager, IMediaManager mediaManager, ICurrentUserManager userManager,
            IJobManager jobManager, IPelriRel pelriRel, IChangeHandlerManager changeHandlerManager,
            IComponentsManager componentsManager, ICurrentUserManager currentUserManager, IUiServicesFacade uiServices,
            IUnitOfWorkService unitOfWork, IShellCommands shellCommands, IPreventExitService preventExitService, ILifetimeScope scope,
            ILogger logger)
            : base(uiServices, shellCommands, logger)
        {
            if (deviceManager == null) { throw new ArgumentNullException("deviceManager"); }
            if (mediaManager == null) { throw new ArgumentNullException("mediaManager"); }
            if (userManager == null) { throw new ArgumentNullException("userManager"); }
            if (jobManager == null) { throw new ArgumentNullException("jobManager"); }
            if (pelriRel == null) { throw new ArgumentNullException("pelriRel"); }
            if (changeHandlerManager == null) { throw new ArgumentNullException("changeHandlerManager"); }
            if (componentsManager == null) { throw new ArgumentNullException("componentsManager"); }
            if (currentUserManager == null) { throw new ArgumentNullException("currentUserManager"); }
            if (unitOfWork == null) { throw new ArgumentNullException("unitOfWork"); }
            if (shellCommands == null) { throw new ArgumentNullException("shellCommands"); }

            this.deviceManager = deviceManager;
            this.mediaManager = mediaManager;
            this.userManager = userManager;
            this.jobManager = jobManager;
            this.pelriRel = pelriRel;
            this.changeHandlerManager = changeHandlerManager;
            this.componentsManager = componentsManager;
            this.currentUserManager = currentUserManager;
            this.uiServices = uiServices;
            this.unitOfWork = unitOfWork;
            this.shellCommands = shellCommands;
            this.preventExitService = preventExitService;
            this.scope = scope;
            // This single manipulator instance is handed to every row view model built by
            // CreateEmptyViewModel.
            this.dummyManipulator = new AbstractDeviceManipulator();

            var gridPrintPreviewCommand = new SafeRelayCommand(
                () => MessengerInstance.Send(new GridPrintPreviewMessage()),
                CanPrintDevicesGrid
            );

            // The two transfer commands are kept in fields, unlike the others, because the message
            // handlers must call RaiseCanExecuteChanged on them when connection or syncing state
            // changes.
            transferJobsSepCommand = new SafeRelayCommand(TransferJobsViaSep, CanTransferJobs);
            transferJobsMediumCommand = new SafeRelayCommand(TransferJobsViaMedium, CanTransferJobs);

            var gridExportToXlsCommand = new SafeRelayCommand(
                () => MessengerInstance.Send(new ExportGridToXlsMessage()),
                () => CanExecute() && userManager.CanExecute(7003)
            );

            var deleteDevicesCommand = new SafeRelayCommand(DeleteDevices,
                () => CanDeleteDevices() && userManager.CanExecute(7001));

            // Each command is attached to a shell command here and detached in Cleanup; the two
            // lists must stay in step.
            this.shellCommands.GridPrintPreviewCommand.RegisterCommand(gridPrintPreviewCommand);
            this.shellCommands.DeviceTransferCommand.RegisterCommand(transferJobsSepCommand);
            this.shellCommands.MediumTransferCommand.RegisterCommand(transferJobsMediumCommand);
            this.shellCommands.ExportGridToXlsCommand.RegisterCommand(gridExportToXlsCommand);
            this.shellCommands.DeleteDeviceCommand.RegisterCommand(deleteDevicesCommand);

            // These subscriptions last until Cleanup unregisters them.
            MessengerInstance.Register<DeviceSyncingMessage>(this, ReceiveDeviceSyncingMessage);
            MessengerInstance.Register<DeviceMessage>(this, ReceiveDeviceMessage);
            MessengerInstance.Register<ModalDialogClosedMessage<JobTransferViewModelBase>>(this, OnJobsSepTransferClosed);

            newAddedDivices = new ConcurrentDictionary<Int32, AbstractDeviceViewModel>();
        }

        #region Commands handling
        #region Printing

        private bool CanPrintDevicesGrid()
        {
            return CanExecute() && currentUserManager.CanExecute(16006);
        }

        #endregion
        #region Device messages

        private void OnJobsSepTransferClosed(ModalDialogClosedMessage<JobTransferViewModelBase> closedMessage)
        {
            // A closed dialog whose parameters are not a job list transfer, or that changed
            // nothing, is ignored.
            var jobsTransferClose = closedMessage?.Parameters as JobListTransferViewModelBase;
            if (jobsTransferClose == null || jobsTransferClose.ModifiedEntityList.Count <= 0)
            {
                return;
            }

            // Each modified id is matched first against device rows and only then against medium
            // rows. Example: with id 5 and a device row 5, that row is refreshed; with no such
            // device row, a medium row with Id 5 is refreshed instead. Ids matching no row are
            // skipped.
            foreach (var deviceId in jobsTransferClose.ModifiedEntityList)
            {
                var deviceVm = Data.FirstOrDefault(model => model.IsDevice && model.DeviceEntity.Id == deviceId);
                if (deviceVm!=null)
                {
                    deviceVm.RefreshDevice();
                }
                else
                {
                    var mediumVm = Data.FirstOrDefault(model => model.IsDevice==false && model.MediumEntity.Id == deviceId);
                    mediumVm?.RefreshDevice();
                }
            }
        }

        private void ReceiveDeviceMessage(DeviceMessage msg)
        {
            if (msg.Device == null) { return; }

            // Data can be null before the first load, in which case no row is found and the
            // new-device path decides.
            var deviceVm = Data?.FirstOrDefault(d => d.DeviceEntity != null && d.DeviceEntity.Id == msg.Device.Id);
            if (deviceVm == null)
            {
                // Only a device flagged as newly added and currently connected gets a new row;
                // messages for other unknown devices are dropped.
                if (msg.Device.IsNewAdded && msg.IsConnected)
                {
                    deviceVm = CreateEmptyViewModel();
                    // Details are fetched on the calling thread; only the collection change and
                    // flag updates are posted to the dispatcher.
                    var device = deviceManager.GetDeviceWithDetails(msg.Device.Id);
                    deviceVm.SetDevice(device);

                    if (Data != null)
                    {
                        UiServices.DispatcherService.BeginInvoke(() =>
                        {
                            Data.Add(deviceVm);
                            ApplyDeviceMessage(msg, deviceVm);
                        });
                    }
                    else
                    {
                        // TryAdd keeps the first entry if the same Id arrives again before
                        // LoadData drains the dictionary.
                        newAddedDivices.TryAdd(deviceVm.DeviceEntity.Id, deviceVm);
                    }
                }
            }
            else
            {
                UiServices.DispatcherService.BeginInvoke(() => ApplyDeviceMessage(msg, deviceVm));
            }
        }

        private void ApplyDeviceMessage(DeviceMessage msg, AbstractDeviceViewModel deviceVm)
        {
            // Rechecked here because this runs later through the dispatcher, and Data or the
            // message may no longer allow an update.
            if (Data == null || msg.Device == null) { return; }
                
            deviceVm.IsConnected = msg.IsConnected;
            // A disconnect clears the row's syncing flag and recomputes the grid flag, so a device
            // lost mid-sync does not leave transfers and deletes blocked.
            if (!msg.IsConnected)
            {
                deviceVm.IsSyncing = false;
                isSyncing = Data.Any(d => d.IsSyncing);
            }
            // Raising both makes the shell re-query CanTransferJobs after the connection change.
            transferJobsSepCommand.RaiseCanExecuteChanged();
            transferJobsMediumCommand.RaiseCanExecuteChanged();
        }

        private void ReceiveDeviceSyncingMessage(DeviceSyncingMessage msg)
        {
            var deviceVm = Data?.FirstOrDefault(d => d.DeviceEntity != null && d.DeviceEntity.Id == msg.Device.Id);
            // Syncing messages for devices without a row are ignored; no row is created from them.
            if (deviceVm == null) return;

            // On FinishedSep the device is reloaded with details before the dispatcher step, so
            // the job count computed below works on the reloaded entity.
            if (msg.SyncingState == DeviceSyncingState.FinishedSep)
            {
                var device = deviceManager.GetDeviceWithDetails(msg.Device.Id);
                deviceVm.SetDevice(device);
            }

            UiServices.DispatcherService.BeginInvoke(() =>
            {
                // Sets the row flag, then recomputes the grid-wide flag from all rows, because
                // another device may still be syncing.
                deviceVm.IsSyncing = msg.SyncingState == DeviceSyncingState.StartedSep;
                isSyncing = Data.Any(d => d.IsSyncing);
                // Connection state is taken from every syncing message, not only from
                // DeviceMessage.
                deviceVm.IsConnected = msg.IsConnected;
                   
                // Only a finished sync updates TransferedJobs and raises a property change on the
                // row.
                if (msg.SyncingState == DeviceSyncingState.FinishedSep)
                {
                    deviceVm.TransferedJobs = deviceVm.GetTransferedJobsCount();
                    deviceVm.RaisePropertyChanged();
                }

                transferJobsSepCommand.RaiseCanExecuteChanged();
                transferJobsMediumCommand.RaiseCanExecuteChanged();
            });
        }

        #endregion
        #region Transfer

        private void TransferJobsViaSep()
        {
            // Takes the first connected device row in grid order; with several connected devices
            // only that one is used. The SEP dialog receives the row view model, while the medium
            // dialog receives its DeviceEntity.
            var deviceViewModel = Data.FirstOrDefault(d => d.IsDevice && d.IsConnected);
            if (deviceViewModel != null)
            {
                MessengerInstance.Send(new OpenModalDialogMessage<AbstractDeviceViewModel>("JobsSepTransfer", deviceViewModel));
            }
        }

        private void TransferJobsViaMedium()
        {
            var deviceViewModel = Data.FirstOrDefault(d => d.IsDevice && d.IsConnected);
            if (deviceViewModel != null)
            {
                MessengerInstance.Send(new OpenModalDialogMessage<Data.Model.Devices.Device>("JobsMediumTransfer", deviceViewModel.DeviceEntity));
            }
        }

        private Boolean CanTransferJobs()
        {
            // The syncing check comes first, so no row scan or user check happens during a sync.
            if (isSyncing)
            {
                return false;
            }

            var anyDeviceConnected = Data.NullToEmpty().Any(d => d.IsDevice && d.IsConnected);

            // Requires at least one connected device row and the current user's CanExecute check
            // for code 7006.
            return anyDeviceConnected && userManager.CanExecute(7006);
        }
        #region Delete devices

        private Boolean CanDeleteDevices()
        {
            // Deletion needs the base check to pass for every selected item and no sync in
            // progress.
            if (!CanExecuteForAllSelectedItems() || isSyncing)
            {
                return false;
            }

            // Every selected row must be a device and disconnected, so a selected medium row or
            // connected device blocks deletion.
            return SelectedItems.All(d => !d.IsConnected && d.IsDevice);
        }

        private void DeleteDevices()
        {
            // The selection is copied so that the background work deletes the rows chosen now,
            // whatever the selection becomes later.
            var devicesToDelete = SelectedItems.ToList();
            // Checked again at run time through pelriRel because syncing may have begun since
            // CanDeleteDevices last ran; one offending row cancels the whole deletion without a
            // message.
            if (devicesToDelete.Any(d => d.DeviceEntity == null || pelriRel.IsSyncingDevice(d.DeviceEntity)))
            {
                return;
            }

            var result = UiServices.MessageBoxService.ShowMessage(Localization.Presentation.Devices.DevicesStrings.DeviceDeletionWarning,
                                                                  Localization.Presentation.Devices.DevicesStrings.DeviceDeletionCaption,
                                                                  System.Windows.MessageBoxButton.YesNo);

            if (result != MessageBoxResult.Yes)
            {
                return;
            }

            // IsBusy is set before the background work and cleared in both the success and the
            // error continuation.
            IsBusy = true;
            UiServices.DispatcherService.RunAsyncAndContinue(
                () =>
                {
                    // The deletes run in a new lifetime scope whose own unit of work and device
                    // manager are resolved from it, not through the injected unitOfWork, and the
                    // StartBlocking token is held until they finish.
                    using (preventExitService.StartBlocking())
                    using (var deleteScope = scope.BeginLifetimeScopeWithTracking())
                    {
                        var nestedUnitOfWork = deleteScope.Resolve<IUnitOfWorkService>();
                        var nestedDeviceManager = deleteScope.Resolve<IDeviceManager>();
                        foreach (var viewModel in devicesToDelete)
                        {
                            nestedDeviceManager.DeleteDevice(viewModel.DeviceEntity.Id);
                        }
                        // One SaveChanges covers all deletes; if a delete throws, it is never
                        // reached and the error continuation runs instead.
                        nestedUnitOfWork.SaveChanges();
                    }
                },
                () =>
                {
                    IsBusy = false;
                    // The grid reloads only after a successful delete; the error continuation just
                    // clears IsBusy.
                    Refresh();
                },
                e =>
                {
                    IsBusy = false;
                });
        }

        #endregion
        #endregion
        #endregion

        #region Data loading

        /// <summary>
        /// Rows are built in a fixed order: media first, then devices from the device manager, then
        /// devices queued by ReceiveDeviceMessage.
        /// </summary>
        protected override IList<AbstractDeviceViewModel> LoadData()
        {
            var viewModels = new List<AbstractDeviceViewModel>();

            mediaManager.GetAllMutationMediaFullDetails().ToList().ForEach(medium =>
            {
                var deviceVm = CreateEmptyViewModel();
                deviceVm.SetDevice(medium);
                // Medium rows always start disconnected and not syncing; only device rows take
                // these states from pelriRel.
                deviceVm.IsConnected = false;
                deviceVm.IsSyncing = false;
                deviceVm.TransferedJobs = deviceVm.GetTransferedJobsCount();

                viewModels.Add(deviceVm);
            });

            deviceManager.GetAllDevices().ToList().ForEach(device =>
            {
                var deviceVm = CreateEmptyViewModel();
                deviceVm.SetDevice(device);
                deviceVm.IsConnected = pelriRel.IsConnectedDevice(device);
                deviceVm.IsSyncing = pelriRel.IsSyncingDevice(device);
                deviceVm.TransferedJobs = deviceVm.GetTransferedJobsCount();

                viewModels.Add(deviceVm);
            });

            // Drains the queue by taking the current first key each time; if TryRemove fails, the
            // loop just picks a key again.
            while (newAddedDivices.Count > 0)
            {
                AbstractDeviceViewModel newDeviceVm;
                var key = newAddedDivices.First().Key;
                if (newAddedDivices.TryRemove(key, out newDeviceVm))
                {
                    // Queued rows are given fresh connection and syncing state, since the state
                    // they carried may be stale by load time.
                    newDeviceVm.IsConnected = pelriRel.IsConnectedDevice(newDeviceVm.DeviceEntity);
                    newDeviceVm.IsSyncing = pelriRel.IsSyncingDevice(newDeviceVm.DeviceEntity);

                    // A queued device is added only if no loaded row has its Id; rows without a
                    // DeviceEntity never count as matches. Example: if GetAllDevices already
                    // returned device 12, a queued device 12 is dropped.
                    if (viewModels.All(d => d.DeviceEntity == null || d.DeviceEntity.Id != newDeviceVm.DeviceEntity.Id))
                    {
                        viewModels.Add(newDeviceVm);
                    }
                }
            }
            // The grid-wide flag is recomputed from all loaded rows, queued new devices included,
            // so a flag left from before the load does not survive it.
            isSyncing = viewModels.Any(d => d.IsSyncing);
            return viewModels;
        }

        protected override void OnDataLoadFailed(Exception e, Int32? idToFocus)
        {
        }

        #endregion

        #region Overrides of GridViewModelBase<AbstractDeviceViewModel>

        /// <summary>
        /// Every row gets the shared manipulator, these services and the base Logger.
        /// </summary>
        protected override AbstractDeviceViewModel CreateEmptyViewModel()
        {
            return new AbstractDeviceViewModel(dummyManipulator, userManager, jobManager, changeHandlerManager, componentsManager, mediaManager, uiServices,
                   unitOfWork, Logger);
        }

        #region Overrides of RoutingViewModelBase

        /// <summary>
        /// Base cleanup runs first, then each command registered in the constructor is detached and
        /// each messenger subscription removed, so this instance stops receiving shell commands and
        /// messages.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();

            shellCommands.GridPrintPreviewCommand.UnregisterCommand();
            shellCommands.DeviceTransferCommand.UnregisterCommand();
            shellCommands.MediumTransferCommand.UnregisterCommand();
            shellCommands.ExportGridToXlsCommand.UnregisterCommand();
            shellCommands.DeleteDeviceCommand.UnregisterCommand();

            MessengerInstance.Unregister<DeviceSyncingMessage>(this);
            MessengerInstance.Unregister<DeviceMessage>(this);
            MessengerInstance.Unregister<ModalDialogClosedMessage<JobTransferViewModelBase>>(this);
        }
        #endregion

        #endregion
    }
}
