/*
 * Finds a programming device on a repeating one-shot timer, keeps each connected device together
 * with its own Autofac lifetime scope keyed by IP address, and routes sends and synchronisation to
 * those devices. StartDeviceDiscovery creates the timer, and every detection run re-arms it in its
 * finally block. A run checks the license, obtains an IP, and then either sends a keep-alive to
 * the device already known at that IP or connects a newly resolved ISeaDevice and synchronises it.
 * DisconnectDevice is registered as each device's error handler; it removes that device, disposes
 * its scope and re-arms detection. Connection and sync state changes are broadcast through the
 * messenger as DeviceMessage and DeviceSyncingMessage.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using GalaSoft.MvvmLight.Messaging;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Devices;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Packets;
using ObroRio.EasyAccess.Data.DataLayer.Extensions;
using ObroRio.EasyAccess.Data.Model.Devices;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using Utility.Logging;

namespace ObroRio.EasyAccess.Communication.ProgrammingDevice
{
    public sealed class PelriRel : IPelriRel, IDisposable
    {
        #region Fields

        /// <summary>
        /// Delay in milliseconds before each detection run; the timer fires once per arm, so this
        /// is the gap between runs.
        /// </summary>
        private const int DetectionInterval = 10000;
        private readonly IJobManager jobManager;
        private readonly ILogger logger;
        private readonly IMessenger messenger;
        private readonly ILifetimeScope scope;

        /// <summary>
        /// Keyed by device Id and filled only while SynchronizeAsync is running, so IsSyncingDevice
        /// can report an ongoing sync.
        /// </summary>
        private readonly ConcurrentDictionary<int, ISeaDevice> syncingDevices;
        /// <summary>
        /// Item2 is the scope the device was resolved from; RemoveDevice and Dispose dispose it so
        /// that scope's components are released with the device.
        /// </summary>
        private readonly ConcurrentDictionary<IPAddress, Tuple<ISeaDevice, ILifetimeScope>> connectedDevices;
        private ManualResetEvent resetEvent;
        private Timer detectionTimer;

        #endregion

        #region Properties

        /// <summary>
        /// Builds a new list on every read, so callers get a snapshot they can iterate while
        /// detection adds or removes entries.
        /// </summary>
        public ICollection<ISeaDevice> ConnectedDevices => connectedDevices.Values.Select(dev => dev.Item1).ToList();

        #endregion

        #region Constructors

        public PelriRel(IJobManager jobManager,
            IMediaManager mediaManager,
            ILogger logger,
            IMessenger messenger,
            ILifetimeScope scope)
        {
            if (logger == null) throw new ArgumentNullException("logger");
            if (messenger == null) throw new ArgumentNullException("messenger");
            if (scope == null) throw new ArgumentNullException("scope");
            this.jobManager = jobManager;
            this.logger = logger;
            this.messenger = messenger;
            this.scope = scope;

            resetEvent = new ManualResetEvent(false);
            connectedDevices = new ConcurrentDictionary<IPAddress, Tuple<ISeaDevice, ILifetimeScope>>();
            syncingDevices = new ConcurrentDictionary<int, ISeaDevice>();
        }
        #endregion

        #region Methods

        public void StartDeviceDiscovery()
        {
            // Calling this again is a no-op while the timer exists; only Dispose clears it.
            if (detectionTimer != null) return;

			// Send only disconnected message to the all subscribers to update devices state.
            messenger.Send(new DeviceMessage { Device = null, IsConnected = false });

            // A period of -1 makes the timer one-shot: it fires once after 10000 ms, and
            // StartDeviceDetection schedules every later run.
            detectionTimer = new Timer(state => DeviceDetectionAsync(), null, DetectionInterval, -1);
        }

        private void StartDeviceDetection()
        {
            // Re-arms the one-shot timer for another run; the null check makes this a no-op before
            // discovery starts or after Dispose.
            detectionTimer?.Change(DetectionInterval, -1);
        }

        public bool IsConnectedDevice(IDeviceInfo device)
        {
            return GetConnectedDevice(device) != null;
        }

        /// <summary>
        /// Returns null both when no device matches and when a matching device reports IsConnected
        /// false.
        /// </summary>
        private ISeaDevice GetConnectedDevice(IDeviceInfo device)
        {
            var seaDevice = FindDevice(ConnectedDevices, device);
            if (seaDevice == null || !seaDevice.IsConnected)
                return null;
            
            return seaDevice;
        }

        private ISeaDevice GetSyncingDevice(IDeviceInfo device)
        {
            return FindDevice(syncingDevices.Values, device);
        }

        private ISeaDevice FindDevice(IEnumerable<ISeaDevice> collection, IDeviceInfo device)
        {
            // Matches on serial number only and skips entries whose Device is still null; if
            // several entries match, the first one found wins.
            return collection.FirstOrDefault(d => d.Device != null && d.Device.SerialNumber == device.SerialNumber);
        }

        /// <summary>
        /// Returns null instead of throwing when the device is not connected, so callers must
        /// handle a null reply.
        /// </summary>
        public async Task<PacketBaseRx> SendToDeviceAsync(IDeviceInfo device, PacketBaseTx message)
        {
            if (device == null) throw new ArgumentNullException("device");

            var seaDevice = GetConnectedDevice(device);
            if (seaDevice == null)
            {
                logger.Warn("Connected device hasn't been found. (DeviceName:{0}, FirmwareVersion:{1}, SerialNumber:{2})", device.DeviceName, device.FirmwareVersion, device.SerialNumber);
                return null;
            }

            return await seaDevice.SendAsync(message);
        }

        /// <summary>
        /// Returns false when the device is not connected, and true without contacting it when
        /// IsSynchronized is already set; otherwise the result is the device's own sync result.
        /// </summary>
        public async Task<bool> SynchronizeAsync(IDeviceInfo device)
        {
            if (device == null) throw new ArgumentNullException("device");
            logger.Debug("Device synchronisation is starting. (DeviceName:{0}, FirmwareVersion:{1}, SerialNumber:{2})", device.DeviceName, device.FirmwareVersion, device.SerialNumber);

            var seaDevice = GetConnectedDevice(device);
            if (seaDevice == null)
            {
                logger.Warn("Connected device hasn't been found. (DeviceName:{0}, FirmwareVersion:{1}, SerialNumber:{2})", device.DeviceName, device.FirmwareVersion, device.SerialNumber);
                return false;
            }
            
            if (!device.IsSynchronized)
            {
                // If this Id is already present, TryAdd leaves the existing entry in place and the
                // sync still goes ahead.
                syncingDevices.TryAdd(device.Id, seaDevice);

                // Sent before the long-running sync so subscribers can show the syncing state
                // while it runs.
                messenger.Send(new DeviceSyncingMessage { SyncingState = DeviceSyncingState.StartedSep, Device = device, IsConnected = IsConnectedDevice(device) });

                var isSuccessFinish = false;
                try
                {
                    isSuccessFinish = await seaDevice.SynchronizeAsync();

                    logger.Debug("Device synchronisation has finished. isSuccessFinish: {0}", isSuccessFinish);
                }
                finally
                {
                    // Runs also when the sync throws, so the device stops being reported as
                    // syncing and a failed message is sent. The out parameter overwrites
                    // seaDevice; it is not used afterwards.
                    syncingDevices.TryRemove(device.Id, out seaDevice);

                    messenger.Send(new DeviceSyncingMessage
                    {
                        IsConnected = IsConnectedDevice(device),
                        SyncingState = isSuccessFinish ? DeviceSyncingState.FinishedSep : DeviceSyncingState.FailedSep,
                        Device = device
                    });
                }

                return isSuccessFinish;
            }
            logger.Debug("Device has already all data synchronized. (DeviceName:{0}, FirmwareVersion:{1}, SerialNumber:{2})", device.DeviceName, device.FirmwareVersion, device.SerialNumber);
            return true;
        }

        /// <summary>
        /// A connected device is needed only when the medium has active job transfers; with none,
        /// this returns true without touching the device.
        /// </summary>
        public async Task<bool> SyncMutationMedium(IDeviceInfo device, MutationMedium medium)
        {
            var seaDevice = GetConnectedDevice(device);

            var activeTransfers = jobManager.GetActiveJobTransfersForMutationMedium(medium.Id);
            if (seaDevice == null && activeTransfers.Any())
            {
                logger.Warn("Connected device hasn't been found. (DeviceName:{0}, FirmwareVersion:{1}, SerialNumber:{2})", device.DeviceName, device.FirmwareVersion, device.SerialNumber);
                return false;
            }
            if (activeTransfers.Any()) return await seaDevice.SynchronizeMutationMediumAsync(medium);
            return true;
        }

        public bool IsSyncingDevice(IDeviceInfo device)
        {
            return GetSyncingDevice(device) != null;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Runs as async void from the timer, so the outer catch stops exceptions from escaping.
        /// The finally re-arms the timer on every path, including the early return for a missing or
        /// demo license, so detection keeps running.
        /// </summary>
        private async void DeviceDetectionAsync()
        {
            try
            {
                Tuple<ISeaDevice, ILifetimeScope> device;
                // A short-lived scope used only to resolve the licensing manager; it is disposed
                // before any connection work starts.
                using (var scope = this.scope.BeginLifetimeScope())
                {
                    var licManager = scope.Resolve<ILicensingManager>();
                    var lic = licManager.GetCurrentLicense();
                    if (lic == null || lic.IsDemo)
                        return;
                }

                // A new connector is created on every run.
                var deviceConnector = new DeviceConnector();

                var ip = deviceConnector.ObtainIpAddress();
                // A null IP means no device is reachable, so every stored entry is removed and its
                // scope disposed.
                if (ip == null)
                {
                    // Device was disconnected. Remove all old connections to devices.
                    DisconnectAllConnectedDevices();
                    return;
                }
                // A device already stored at this IP only gets a keep-alive, with no reconnect.
                if (connectedDevices.TryGetValue(ip, out device))
                {
                    await device.Item1.KeepAliveBeatAsync();
                }
                else
                {
                    bool isConnectSuccessful = true;
                    try
                    {
                        // When the connection fails, every stored entry is removed, not only one
                        // for this IP.
                        deviceConnector.EstablishConnection(ip);
                    }
                    catch (Exception ex)
                    {
                        // Remove current connection if reconnection was not successful.
                        logger.Info(ex.Message, "Establish device connection error.");
                        DisconnectAllConnectedDevices();
                        isConnectSuccessful = false;
                    }

                    if (isConnectSuccessful)
                    {
                        // Each device gets its own scope, stored next to it, so removing the
                        // device also disposes what was resolved for it.
                        var deviceScope = scope.BeginLifetimeScopeWithTracking();
                        var seaDevice = deviceScope.Resolve<ISeaDevice>();
                        try
                        {
                            // The entry is stored before ConnectAsync runs, so a failure during
                            // connect can find and remove it through RemoveDevice.
                            connectedDevices.TryAdd(ip, new Tuple<ISeaDevice, ILifetimeScope>(seaDevice, deviceScope));
                            seaDevice.SetErrorHandler(DisconnectDevice);

                            // If this returns false the entry stays stored, but GetConnectedDevice
                            // filters it out through IsConnected; the next run at the same IP only
                            // sends a keep-alive.
                            var isConnected = await seaDevice.ConnectAsync(deviceConnector);

                            messenger.Send(new DeviceMessage
                            {
                                Device = seaDevice.Device,
                                IsConnected = isConnected
                            });

                            // set IsNewAdded flag to false. No need to show message notification.
                            if (seaDevice.Device.IsNewAdded)
                            {
                                seaDevice.Device.IsNewAdded = false;
                            }

                            if (isConnected)
                            {
                                // The initial sync is awaited inside the detection run, so the
                                // finally that re-arms the timer runs only after the sync
                                // completes.
                                await SynchronizeAsync(seaDevice.Device);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any failure during connect or initial sync removes this device and
                            // re-arms the timer.
                            DisconnectDevice(seaDevice, ex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Couldn't detect devices");
            }
            finally
            {
                StartDeviceDetection();
            }
        }

        /// <summary>
        /// Also used as the device error handler. It re-arms the timer so detection resumes 10000
        /// ms later.
        /// </summary>
        private void DisconnectDevice(ISeaDevice device, Exception e)
        {
            logger.Debug(e.Message, "DisconnectDevice");
            RemoveDevice(device.DeviceAddress);
            StartDeviceDetection();
        }

        private void RemoveDevice(IPAddress deviceAddress)
        {
            Tuple<ISeaDevice, ILifetimeScope> item;
            connectedDevices.TryRemove(deviceAddress, out item);
            // item is null when the address is not stored, for example after an earlier removal;
            // in that case no message is sent and nothing is disposed.
            if (item != null)
            {
                messenger.Send(new DeviceMessage { Device = item.Item1.Device, IsConnected = false });
                // Disposing the scope disposes the disposable components Autofac tracked in it,
                // including ones resolved for this device.
                item.Item2.Dispose();
            }
        }

        private void DisconnectAllConnectedDevices()
        {
            // Loops until the dictionary is empty. On an empty dictionary, FirstOrDefault returns
            // a default pair whose Key is null, which is why the key is checked before removing.
            while (connectedDevices.Count > 0)
            {
                var kvPair = connectedDevices.FirstOrDefault();
                if (kvPair.Key != null)
                {
                    RemoveDevice(kvPair.Key);
                }
            }
        }

        #endregion

        #region Implementation of IDisposable
        
        /// <summary>
        /// Disposes the timer first so no new detection runs start. Device scopes are disposed, but
        /// their entries stay in connectedDevices and no disconnect message is sent.
        /// </summary>
        public void Dispose()
        {
            if (detectionTimer != null)
            {
                detectionTimer.Dispose();
                detectionTimer = null;
            }

            if (resetEvent != null)
            {
                resetEvent.Dispose();
                resetEvent = null;
            }

            foreach (var item in connectedDevices.Values)
            {
                item.Item2.Dispose();
            }
        }

        #endregion
    }
}
