/*
 * Drives a component firmware update from file selection through confirmation, background
 * transfer, retry and completion. RunUpdateCommandAsync stores the running task, which the
 * navigation handler watches, and then calls StartComponentUpdateAsync. That method fills
 * updateList, asks the user to confirm and runs UpdateAsync inside a restartable modal action,
 * offering a restart after each failed run. UpdateAsync hands updateList to a fresh UpdateManager,
 * whose progress is republished as an event. Peripheral state events cancel the running action
 * unless disconnectExpected is set, which happens only during the deliberate UID switch in
 * ReconnectComponentWithUid0.
 */
using Blazored.Modal;
using Blazored.Modal.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Prism.Events;
using ObroRio.Common.Persistence.Storage;
using ObroRio.OssAccess.Components.Domain.Devices.Models;
using ObroRio.OssAccess.Core.Events;
using ObroRio.OssAccess.Core.Extensions;
using ObroRio.OssAccess.Domain.Communication;
using ObroRio.OssAccess.Domain.Core.Entities.Components;
using ObroRio.OssAccess.Domain.Devices;
using ObroRio.OssAccess.Domain.Devices.Entities.Update;
using ObroRio.OssAccess.Domain.Models;
using ObroRio.OssAccess.Infrastructure.DataAccess.Base;
using ObroRio.OssAccess.Infrastructure.Navigation;
using ObroRio.OssAccess.Infrastructure.Services;
using ObroRio.OssAccess.Infrastructure.Update;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.Presentation.Common.ViewModels;
using ObroRio.OssAccess.UI.Duotones;
using System.Globalization;

namespace ObroRio.OssAccess.Components.Services
{
    public sealed partial class ComponentUpdater : IUpdater, IDisposable
    {
        private readonly IPeripheralController peripheralController;
        private readonly IRemoteComponentService remoteComponentService;
        private readonly IModalService modalService;
        private readonly IUpdateService updateService;
        private readonly IEventAggregator eventAggregator;
        private readonly IStringLocalizer<CommonStrings> localizer;
        private readonly IFileTransformation fileTransformation;
        private readonly IStorageAdapter fileStorage;
        private readonly ILogger<ComponentUpdater> logger;
        /// <summary>
        /// Rebuilt by ListPendingUpdatesAndReturnInfoOfFirst before each run and consumed in order
        /// by UpdateManager; an item may carry a callback such as ReconnectComponentWithUid0.
        /// </summary>
        private readonly List<UpdateItem> updateList = new();
        /// <summary>
        /// Handle for the navigation-changing registration; disposing it in Dispose unregisters
        /// OnLocationChanging.
        /// </summary>
        private readonly IDisposable registrationLocationChanging;

        /// <summary>
        /// Replaced with a new manager on every run, each subscribed to UpdateProgress.
        /// </summary>
        private UpdateManager<GetUpdateForComponent>? updateManager;
        /// <summary>
        /// The most recently started update; OnLocationChanging uses it to block navigation while
        /// it runs.
        /// </summary>
        private Task<bool>? modalActionTask;
        /// <summary>
        /// Created per confirmed update and disposed in a finally block; the field keeps the
        /// disposed object, which is why HandlePeripheralState catches ObjectDisposedException.
        /// </summary>
        private RestartableModalAction? modalAction;

        /// <summary>
        /// True only during the 1.5 s wait after the UID change, so the expected peripheral drop
        /// does not cancel the run.
        /// </summary>
        private bool disconnectExpected;

        /// <summary>
        /// Milliseconds a whole update run may take.
        /// </summary>
        private const int UpdateTimeout = 15 * 60 * 1000;

        /// <summary>
        /// Subscribes to peripheral state and navigation changes; Dispose undoes both.
        /// </summary>
        public ComponentUpdater(
            IPeripheralController peripheralController,
            IRemoteComponentService remoteComponentService,
            IModalService modalService,
            IUpdateService updateService,
            IEventAggregator eventAggregator,
            IStringLocalizer<CommonStrings> localizer,
            IFileTransformation fileTransformation,
            IStorageAdapter fileStorage,
            INavigationManager navigationManager,
            ILogger<ComponentUpdater> logger)
        {
            this.peripheralController = peripheralController;
            this.remoteComponentService = remoteComponentService;
            this.modalService = modalService;
            this.updateService = updateService;
            this.eventAggregator = eventAggregator;
            this.localizer = localizer;
            this.fileTransformation = fileTransformation;
            this.fileStorage = fileStorage;
            this.logger = logger;

            this.eventAggregator.GetEvent<PeripheralStateEvent>().Subscribe(this.HandlePeripheralState);
            this.registrationLocationChanging = navigationManager.RegisterLocationChangingHandler(this.OnLocationChanging);
        }

        public async Task<bool> RunUpdateCommandAsync()
        {
            // Stored before awaiting so a navigation attempt during the update can see that it is
            // still running.
            this.modalActionTask = this.StartComponentUpdateAsync();
            if (!await this.modalActionTask)
            {
                return false;
            }

            // Published only when the whole run succeeded, including any restarts.
            this.eventAggregator.GetEvent<DeviceUpdateEvent>().Publish(new DeviceUpdateEventArgs(false, UpdateTypes.Component));
            return true;
        }

        public void Dispose()
        {
            this.modalAction?.Dispose();
            this.registrationLocationChanging.Dispose();
            this.eventAggregator.GetEvent<PeripheralStateEvent>().Unsubscribe(this.HandlePeripheralState);
        }

        /// <summary>
        /// Any state other than Ready cancels the running modal action, unless the drop is
        /// expected; with no action yet, nothing happens.
        /// </summary>
        private void HandlePeripheralState(PeripheralStateEventArgs args)
        {
            if (args.IsInState(PeripheralState.Ready))
            {
                return;
            }

            if (this.disconnectExpected)
            {
                return;
            }

            try
            {
                this.modalAction?.Cancel();
            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// Returns false when nothing is pending, the peripheral is not Ready, or the user cancels;
        /// a null confirmation result is not treated as cancelled.
        /// </summary>
        private async Task<bool> StartComponentUpdateAsync(int modalDelay = 0)
        {
            var firstInfo = await this.ListPendingUpdatesAndReturnInfoOfFirst();
            if (firstInfo == null)
            {
                return false;
            }

            var resultConfirmation = await this.AskConfirmation(firstInfo.Component);
            if (resultConfirmation?.Cancelled == true)
            {
                return false;
            }

            this.modalAction = new();

            try
            {
                // Loop outcomes: null (cancelled or timed out) and a Canceled dialog end with
                // false, Value true ends with success, and any other result shows the update error
                // and either cancels or restarts the run.
                var updateResult = await this.StartComponentUpdateAsync(modalDelay, this.modalAction);
                while (true)
                {
                    if (updateResult == null)
                    {
                        return false; // Update failed or was cancelled so return false.
                    }

                    if (updateResult.Value)
                    {
                        break;
                    }
                    else if (updateResult.DialogResult == RestartableModalAction.DialogResult.Canceled)
                    {
                        return false; // Update failed or was cancelled so return false.
                    }

                    // Show pop-up asking the user to get the cabinet into update mode again.
                    await Task.Delay(1000);
                    // The error dialog is told whether the peripheral is Ready, so it can tell the
                    // user to put the cabinet back into update mode.
                    updateResult = await this.modalAction.CancelOrRestart<bool>(
                        () => this.modalService.ShowUpdateError(this.peripheralController.IsInState(PeripheralState.Ready)),
                        this.StartComponentUpdateAsync);
                }
            }
            finally
            {
                // Runs on every exit path, including exceptions from the update loop.
                this.modalAction.Dispose();
            }

            return true;
        }

        /// <summary>
        /// One update run, with the progress dialog once it outlasts the delay; null when the run
        /// was cancelled or timed out.
        /// </summary>
        private Task<RestartableModalAction.Result<bool>?> StartComponentUpdateAsync(int modalDelay, IRestartableModalActionContext modalActionContext)
        {
            // Passes UpdateAsync, the 900000 ms timeout, the progress-dialog factory and the delay
            // before the dialog appears.
            return modalActionContext.ExecuteAsync(this.UpdateAsync, UpdateTimeout, () => this.modalService.ShowUpdateProgress(), modalDelay);
        }

        /// <summary>
        /// Fetches the component again; a missing component yields an empty firmware version and
        /// type in the texts, and a missing note leaves the version line with only its label.
        /// </summary>
        private async Task<ModalResult> AskConfirmation(string componentType)
        {
            var component = await this.remoteComponentService.GetComponent();
            var recommendedNote = this.updateService.GetRecommendedUpdateNote(componentType, component?.FirmwareVersion ?? string.Empty);
            // The note title is localized for the default thread culture, checked against the
            // available language codes.
            var releaseNoteTitle = recommendedNote?.Title?.GetLocalized(CultureInfo.DefaultThreadCurrentCulture.ValidOrDefault(ApplicationInformation.AvailableLanguageCodes).Name);
            return await this.modalService.ShowUpdateConfirmation(this.localizer["UpdateComponentInstallTitle", component?.Type.ToString() ?? string.Empty],
                this.localizer["UpdateComponentInstallDescription"],
                $"{this.localizer["Version"]} {recommendedNote?.Version}",
                releaseNoteTitle);
        }

        /// <summary>
        /// Returns null unless the peripheral is Ready and a component is found; otherwise returns
        /// the selected update info, which can itself be null in the LEGIC OS branch.
        /// </summary>
        private async Task<UpdateFileInformation?> ListPendingUpdatesAndReturnInfoOfFirst()
        {
            var component = await this.remoteComponentService.GetComponent();
            if (this.peripheralController.IsInState(PeripheralState.Ready) && component != null)
            {
                var orderedList = this.updateService.GetFirmwareList(component.FirmwareVersion).ToList();
                var info = new UpdateFileInformation();
                // Cleared first so files from an earlier run are never sent again.
                this.updateList.Clear();
                if (orderedList.Count != 0)
                {
                    var numberOfHops = await this.peripheralController.GetNumberOfHopsAsync();
                    // An MK2 more than one hop away gets the "OLS+OLA" entry's first two files;
                    // the first one runs the UID-0 reconnect callback. Without such an entry the
                    // list stays empty, yet the info is still returned.
                    if (component.Type == ComponentType.MK2 && numberOfHops > 1)
                    {
                        var ols = orderedList.Find(a => a.Name.StartsWith("OLS+OLA"));
                        if (ols != null)
                        {
                            this.updateList.Add(new UpdateItem(ols.Files[0], this.ReconnectComponentWithUid0));
                            this.updateList.Add(new UpdateItem(ols.Files[1]));
                        }
                    }
                    else
                    {
                        this.updateList.Add(new UpdateItem(orderedList.First().Files.First()));
                    }

                    // The first entry's info is returned whichever files were queued.
                    info = orderedList.First();
                }
                else
                {
                    // With no firmware pending, the first matching LEGIC OS entry is used, and
                    // only its file whose name starts with '1' is queued.
                    info = this.updateService.GetLegicOSList(component.FirmwareVersion, component.LegicVersion, component.LegicOsProductId.ToString()).FirstOrDefault();
                    // GetFileName strips the directory, so only the bare file name is tested.
                    var casFile = info?.Files.FirstOrDefault(f => Path.GetFileName(f.Filename)?.StartsWith('1') ?? false);
                    if (casFile != null)
                    {
                        this.updateList.Add(new UpdateItem(casFile));
                    }
                }

                return info;
            }

            return null;
        }

        /// <summary>
        /// Runs the transfer on the thread pool; the token passed to Task.Run only stops a run that
        /// has not started yet. Exceptions are logged and reported as false.
        /// </summary>
        private async Task<bool> UpdateAsync(CancellationToken cancellationToken, IRestartableModalActionContext modalActionContext)
        {
            return await Task.Run(async () =>
            {
                try
                {

                    this.updateManager = new(this.peripheralController, this.fileTransformation, this.fileStorage);
                    this.updateManager.UpdateProgress += this.UpdateProgress;
                    return await this.updateManager.UpdateDeviceAsync(this.updateList);
                }
                catch (Exception e)
                {
                    this.logger.LogError(e, "Error on component execute update");
                }

                return false;
            }, cancellationToken);
        }

        /// <summary>
        /// Sets the component UID to 0, waits, finds the cabinet again and switches it to update
        /// mode. Returns false if the UID change fails or no component is found.
        /// </summary>
        private async Task<bool> ReconnectComponentWithUid0()
        {
            // Change UID to 0 so that bus will assume there is no component.
            if (await this.peripheralController.ChangeUidAsync(0))
            {
                // Wait for component to change modes.
                this.disconnectExpected = true;
                await Task.Delay(1500);
                // Reset after the wait, so any later disconnect cancels the update again.
                this.disconnectExpected = false;

                // Search for cabinet.
                var searchOssComponentResponse = await this.peripheralController.SearchOssComponentAsync();
                if (searchOssComponentResponse?.ComponentFound == true)
                {
                    // Tell cabinet to set it's modes to update so that it can be discovered.
                    await this.remoteComponentService.StartUpdateMode(searchOssComponentResponse.Uid);

                    // Used for when updating eLock to wait for eLock to enter update mode.
                    await Task.Delay(3000);

                    // Wait for controller to find all other devices.
                    await this.peripheralController.LoadDevicesAsync();
                    // Returns true only after the controller has reloaded its devices.
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Republishes manager progress so the UI can show it.
        /// </summary>
        private void UpdateProgress(object? sender, double progress) => this.eventAggregator.GetEvent<UpdateProgressEvent>().Publish(progress);

        /// <summary>
        /// Navigation is blocked while an update runs; the handler then awaits the task so
        /// navigation completes only after it ends. A failed run is reported to the caller that started
        /// it, not to navigation.
        /// </summary>
        private async ValueTask OnLocationChanging(LocationChangingContext context)
        {
            // With no update ever started, navigation is left untouched.
            if (this.modalActionTask == null)
            {
                return;
            }

            // Navigation is blocked only while the update is still running; after completion it
            // proceeds normally.
            if (!this.modalActionTask.IsCompleted)
            {
                context.PreventNavigation();
            }

            // Cast to Task because SuppressThrowing is not accepted for Task<TResult>; the option
            // keeps a faulted run from throwing into navigation.
            await ((Task)this.modalActionTask).ConfigureAwait(ConfigureAwaitOptions.SuppressThrowing | ConfigureAwaitOptions.ContinueOnCapturedContext);
        }
    }
}
