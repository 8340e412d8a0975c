/*
 * Drives a peripheral update from confirmation to completion: RunUpdateCommandAsync starts
 * StartPeripheralUpdateAsync, which finds the first pending firmware or LEGIC OS update, asks the
 * user to confirm, then runs UpdateAsync through a RestartableModalAction. After a failed run it
 * waits, shows an error dialog and retries until a run succeeds, is canceled or returns null.
 * UpdateAsync hands the firmware and OS files to a fresh UpdateManager, whose progress is
 * republished as UpdateProgressEvent. Shared state ties the pieces together: modalActionTask lets
 * OnLocationChanging block navigation during a run, and reconnectTcs marks the firmware
 * reconnection wait so that peripheral state events end the wait instead of canceling the run.
 */
using System.ComponentModel;
using System.Globalization;
using System.IO.Compression;
using System.Reflection;
using Blazored.Modal;
using Blazored.Modal.Services;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Prism.Events;
using ObroRio.OssAccess.Core.Events;
using ObroRio.OssAccess.Core.Extensions;
using ObroRio.OssAccess.Domain.Communication;
using ObroRio.OssAccess.Domain.Devices;
using ObroRio.OssAccess.Domain.Devices.Entities.Update;
using ObroRio.OssAccess.Domain.Models;
using ObroRio.OssAccess.Infrastructure.DataAccess.Base;
using ObroRio.OssAccess.Infrastructure.Navigation;
using ObroRio.OssAccess.Infrastructure.Services;
using ObroRio.OssAccess.Infrastructure.Update;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.Peripherals.Services;
using ObroRio.OssAccess.Presentation.Common.ViewModels;
using ObroRio.OssAccess.UI.Duotones;
using ObroRio.Common.Persistence.Storage;

namespace ObroRio.OssAccess.Peripherals.Services;

/// <summary>
/// <see cref="IUpdater"/>
/// </summary>
public sealed partial class PeripheralUpdater : IUpdater, IDisposable
{
	/// <summary>
	/// Milliseconds a whole update run may take: firmware and LEGIC OS files.
	/// </summary>
	private const int UpdateTimeout = 15 * 60 * 1000;

	private readonly IPeripheralController peripheralController;

	private readonly IPeripheralService peripheralService;

	private readonly IModalService modalService;

	private readonly IUpdateService updateService;

	private readonly IEventAggregator eventAggregator;

	private readonly IStringLocalizer<CommonStrings> localizer;

	private readonly IFileTransformation fileTransformation;

	private readonly IStorageAdapter fileStorage;

	private readonly ILogger<PeripheralUpdater> logger;

	private readonly List<UpdateItem> updateList = [];

	private readonly IDisposable registrationLocationChanging;

	private UpdateManager<Domain.Devices.Models.GetUpdateForPeripheral>? updateManager;

	/// <summary>
	/// Stays set after the run ends; OnLocationChanging uses its completion to decide whether to
	/// block navigation.
	/// </summary>
	private Task<bool>? modalActionTask;

	private RestartableModalAction? modalAction;

	/// <summary>
	/// Non-null only during ReconnectionDelay; its presence tells HandlePeripheralState that a
	/// Scanning state is expected rather than a lost peripheral.
	/// </summary>
	private TaskCompletionSource? reconnectTcs;

	public PeripheralUpdater(
		IPeripheralController peripheralController,
		IPeripheralService peripheralService,
		IModalService modalService,
		IUpdateService updateService,
		IEventAggregator eventAggregator,
		IStringLocalizer<CommonStrings> localizer,
		IFileTransformation fileTransformation,
		IStorageAdapter fileStorage,
		INavigationManager navigationManager,
		ILogger<PeripheralUpdater> logger)
	{
		this.peripheralController = peripheralController;
		this.peripheralService = peripheralService;
		this.modalService = modalService;
		this.updateService = updateService;
		this.eventAggregator = eventAggregator;
		this.localizer = localizer;
		this.fileTransformation = fileTransformation;
		this.fileStorage = fileStorage;
		this.logger = logger;
		// Subscribed here and removed in Dispose, so an instance must be disposed to stop
		// receiving state events.
		this.eventAggregator.GetEvent<PeripheralStateEvent>().Subscribe(HandlePeripheralState);
		this.registrationLocationChanging = navigationManager.RegisterLocationChangingHandler(OnLocationChanging);
	}

    public void Dispose()
    {
	    modalAction?.Dispose();
	    registrationLocationChanging.Dispose();
	    eventAggregator.GetEvent<PeripheralStateEvent>().Unsubscribe(HandlePeripheralState);
    }

    public async Task<bool> RunUpdateCommandAsync()
    {
	    // The task is stored before being awaited so OnLocationChanging can see that an update is
	    // in progress.
	    modalActionTask = StartPeripheralUpdateAsync();
	    if (!await modalActionTask)
	    {
		    return false;
	    }

	    return true;
    }

	private async Task<UpdateFileInformation?> ListPendingUpdatesAndReturnInfoOfFirst()
	{
		var peripheral = await peripheralService.GetPeripheral(true);
		// No update is offered while the peripheral is scanning or is not returned; a null result
		// makes StartPeripheralUpdateAsync return false without a dialog.
		if (peripheralController.IsInState(PeripheralState.Scanning))
		{
			return null;
		}
		if (peripheral == null)
		{
			return null;
		}
		// Firmware takes precedence: the LEGIC OS list is queried only when no firmware update
		// exists, and the first entry found is the one described in the confirmation.
		var list = updateService.GetFirmwareList(peripheral.FirmwareVersion).ToList();
		UpdateFileInformation? result = new UpdateFileInformation();
		this.updateList.Clear();
		if (list.Count != 0)
		{
			updateList.Add(new UpdateItem(list.First().Files.First()));
			result = list.FirstOrDefault();
		}
		else
		{
			result = updateService.GetLegicOSList(peripheral.FirmwareVersion, peripheral.LegicVersion, peripheral.LegicOsProductId.ToString()).FirstOrDefault();

			var osFile = result?.Files.FirstOrDefault(f => Path.GetFileName(f.Filename)?.StartsWith('1') ?? false);
			if (osFile != null)
			{
				this.updateList.Add(new UpdateItem(osFile));
			}
		}

		return result;
	}
	private async Task<bool> UpdateAsync(CancellationToken cancellationToken, IRestartableModalActionContext modalActionContext)
	{
		// Runs on the thread pool; the token only stops the run if it is canceled before the
		// delegate starts.
		return await Task.Run(async () =>
		{
			try
			{
				var peripheral = await peripheralService.GetPeripheral(true);
				// The update proceeds only while the peripheral is in the NoMedium state.
				if (!peripheralController.IsInState(PeripheralState.NoMedium) || peripheral == null)
				{
					return false;
				}

				var items = new List<UpdateItem>();
				var firmware = updateService.GetFirmwareList(peripheral.FirmwareVersion).FirstOrDefault();
				if (firmware != null)
				{
					// The firmware item carries SwitchModemFirmwareModeAsync as its callback,
					// which is what lets the reconnection wait run during a firmware update.
					items.Add(new UpdateItem(firmware.Files.First(), SwitchModemFirmwareModeAsync));
				}

				var legicOs = updateService.GetLegicOSList(peripheral.FirmwareVersion, peripheral.LegicVersion, peripheral.LegicOsProductId.ToString()).FirstOrDefault();
				// Here the OS file is the one whose file name starts with '0'.
				var osFile = legicOs?.Files.FirstOrDefault(f => Path.GetFileName(f.Filename)?.StartsWith('0') ?? false);
				if (osFile != null)
				{
					items.Add(new UpdateItem(osFile));
				}

				// A new manager is created for each run, including restarts, and its progress
				// events are forwarded to subscribers of UpdateProgressEvent.
				this.updateManager = new UpdateManager<Domain.Devices.Models.GetUpdateForPeripheral>(this.peripheralController, this.fileTransformation, this.fileStorage);
				this.updateManager.UpdateProgress += this.UpdateProgress;

				return await this.updateManager.UpdateDeviceAsync(items);
			}
			catch (Exception ex)
			{
				// ignore and end update
				logger.LogError(ex, "Error on peripheral execute update");
			}

			// Reached after a logged exception, so a thrown error looks to
			// StartPeripheralUpdateAsync like a failed run and offers a retry.
			return false;

		}, cancellationToken);
	}

	private async Task<bool> ReconnectionDelay(int delay)
	{
		reconnectTcs = new TaskCompletionSource();
		// Ends on whichever comes first: HandlePeripheralState completing the source on NoMedium,
		// or the delay, e.g. 20000 ms from SwitchModemFirmwareModeAsync. Either way the result is
		// true.
		await Task.WhenAny(reconnectTcs.Task, Task.Delay(delay));

		reconnectTcs = null;
		return true;
	}

	private async Task<bool> StartPeripheralUpdateAsync(int modalDelay = 0)
	{
		UpdateFileInformation? firstInfo = await ListPendingUpdatesAndReturnInfoOfFirst();
		if (firstInfo == null)
		{
			return false;
		}
		ModalResult? resultConfirmation = await this.AskConfirmation(firstInfo.Component);
		// A canceled dialog stops here; a null result is not treated as cancellation and the
		// update proceeds.
		if (resultConfirmation?.Cancelled ?? false)
		{
			return false;
		}

		modalAction = new RestartableModalAction();
		try
		{
			var updateResult = await TryUpdate(modalDelay, modalAction);
			// Loop exits: null from a run or restart returns false, a true value returns true, a
			// Canceled dialog breaks to false; any other failure pauses one second and shows the
			// error dialog, whose restart path calls TryUpdate again.
			while (true)
			{
				if (updateResult == null)
				{
					return false;
				}

				if (updateResult.Value)
				{
					return true;
				}

				if (updateResult.DialogResult == RestartableModalAction.DialogResult.Canceled)
				{
					break;
				}
				await Task.Delay(1000);
				updateResult = await modalAction.CancelOrRestart(() => modalService.ShowUpdateError(peripheralController.IsInState(PeripheralState.NoMedium)), TryUpdate);
			}
		}
		finally
		{
			// The field keeps its reference after disposal, which is why HandlePeripheralState
			// catches ObjectDisposedException when canceling.
			this.modalAction?.Dispose();
		}

		return false;
	}

	private async Task<bool> SwitchModemFirmwareModeAsync()
	{
		eventAggregator.GetEvent<DeviceUpdateEvent>().Publish(new DeviceUpdateEventArgs(false, UpdateTypes.PERIPHERAL));

		// wait for reconnection delay or reconnect state changed.
		return await ReconnectionDelay(20000);
	}

	private void HandlePeripheralState(PeripheralStateEventArgs args)
	{
		// Scanning outside a reconnection wait means the peripheral dropped mid-update, so the
		// running modal action is canceled; during the wait it is ignored.
		if (args.CurrentState == PeripheralState.Scanning)
		{
			if (reconnectTcs != null)
			{
				return;
			}
			try
			{
				modalAction?.Cancel();
			}
			catch (ObjectDisposedException)
			{
			}
		}

		if (args.CurrentState == PeripheralState.NoMedium)
		{
			// TrySetResult avoids throwing when NoMedium arrives more than once or after the wait
			// has ended.
			reconnectTcs?.TrySetResult();
		}
	}

	private async Task<ModalResult> AskConfirmation(string componentType)
	{
		var peripheral = await peripheralService.GetPeripheral(true);
		// With no peripheral an empty firmware version is used; the note title is localized for
		// the default thread culture, validated against the available language codes.
		var latestNote = updateService.GetRecommendedUpdateNote(componentType, peripheral?.FirmwareVersion ?? string.Empty);
		var releaseNoteTitle = latestNote?.Title?.GetLocalized(CultureInfoExtension.ValidOrDefault(CultureInfo.DefaultThreadCurrentCulture, ApplicationInformation.AvailableLanguageCodes).Name);
		return await this.modalService.ShowUpdateConfirmation(
			localizer["UpdateComponentInstallTitle", "OSZ"],
			localizer["UpdateComponentInstallDescription"],
			$"{localizer["Version"]} {latestNote?.Version}",
			releaseNoteTitle);
	}

	/// <summary>
	/// One update run, with the progress dialog once it outlasts the delay; null when the run was
	/// cancelled or timed out.
	/// </summary>
	private Task<RestartableModalAction.Result<bool>?> TryUpdate(int modalDelay, IRestartableModalActionContext modalActionContext)
	{
		return modalActionContext.ExecuteAsync(UpdateAsync, UpdateTimeout, () => modalService.ShowUpdateProgress(), modalDelay);
	}

	private void UpdateProgress(object? sender, double progress)
	{
		this.eventAggregator.GetEvent<UpdateProgressEvent>().Publish(progress);
	}
    private async ValueTask OnLocationChanging(LocationChangingContext context)
    {
	    if (this.modalActionTask == null)
	    {
		    return;
	    }

	    // Navigation is blocked only while the update runs, but the handler still waits for it to
	    // finish. A failed run is reported to RunUpdateCommandAsync's caller, not to navigation.
	    if (!this.modalActionTask.IsCompleted)
	    {
		    context.PreventNavigation();
	    }

	    // The cast to Task is needed because SuppressThrowing is rejected for Task<TResult>; it
	    // keeps a faulted run from throwing out of the navigation handler.
	    await ((Task)this.modalActionTask).ConfigureAwait(ConfigureAwaitOptions.SuppressThrowing | ConfigureAwaitOptions.ContinueOnCapturedContext);
    }
}
