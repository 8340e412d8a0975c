/*
 * Watches Windows serial device enumeration and turns arrivals and removals of a configured device
 * into Prism events. Start creates a DeviceWatcher over the serial device selector and attaches
 * handlers. On arrival, Added compares the device name with the configured value and publishes a
 * detected event. It then opens the device only to read its port name and publishes an added event
 * carrying the port name, id and connection type, or a failure event if the device cannot be
 * opened. The deviceAdded flag, shared by Added and Removed, tracks one device at a time.
 */
using System;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Prism.Events;
using GalleTec.Platforms.Abstractions;
using GalleTec.Platforms.Abstractions.Events;
using GalleTec.Peripheries.Connector.Abstractions;
using Windows.Devices.Enumeration;
using Windows.Devices.SerialCommunication;

namespace GalleTec.Platforms.Windows.Devices;

internal class SerialDeviceWatcher : IDeviceWatcher
{
    private readonly ILogger<SerialDeviceWatcher> logger;
    private readonly IEventAggregator eventAggregator;
    private DeviceWatcher? watcher;
    /// <summary>
    /// Set when a matching device is claimed and cleared when opening fails or a removal is
    /// reported; further matches are ignored while it is true.
    /// </summary>
    private bool deviceAdded;
    private readonly string deviceName;

    public SerialDeviceWatcher(IConfiguration configuration, ILogger<SerialDeviceWatcher> logger, IEventAggregator eventAggregator)
    {
        this.logger = logger;
        this.eventAggregator = eventAggregator;
        // The value is compared exactly with DeviceInformation.Name, and a missing key makes
        // construction throw, so the watcher cannot be built without it.
        var deviceNameKey = configuration[Constants.PeripheralConnectorName];
        if (deviceNameKey == null)
            throw new NullReferenceException($"The configuration {Constants.PeripheralConnectorName} must be set.");
        deviceName = deviceNameKey;
    }

    public void Start()
    {
        var selector = SerialDevice.GetDeviceSelector();
        watcher = DeviceInformation.CreateWatcher(selector);

        watcher.Added += async (DeviceWatcher deviceWatcher, DeviceInformation deviceInfo) =>
        {
            //https://learn.microsoft.com/en-us/uwp/api/windows.devices.enumeration.deviceinformation?view=winrt-26100
            logger.LogDebug("Added: " + deviceInfo?.Name + " " + deviceInfo?.Id);
            if (deviceInfo?.Name == deviceName && !deviceAdded)
            {
                // Set before the await, so another matching Added event that arrives while
                // FromIdAsync is pending is skipped.
                deviceAdded = true;
                logger.LogDebug("Jarvis device detected");
                eventAggregator.GetEvent<SerialDeviceDetectedEvent>().Publish(ConnectionTypes.SERIAL_UDP.ToString());
                SerialDevice? device = null;
                try
                {
                    device = await SerialDevice.FromIdAsync(deviceInfo?.Id);
                    if (device == null)
                    {
                        deviceAdded = false;
                        logger.LogError("Could not get serial port: " + deviceInfo?.Id);
                        eventAggregator.GetEvent<SerialDeviceConnectionFailedEvent>().Publish();
                    }
                }
                catch (Exception ex)
                {
                    deviceAdded = false;
                    logger.LogError(ex, "Could not get serial port: " + deviceInfo?.Id);
                    eventAggregator.GetEvent<SerialDeviceConnectionFailedEvent>().Publish();
                }
                // Device is null after an exception or when FromIdAsync returns null; both cases
                // publish the failed event and clear deviceAdded.
                if (device != null)
                {
                    var portName = device.PortName;
                    // Only the port name is kept, and the device is released before the added
                    // event is published.
                    device.Dispose();
                    logger.LogDebug("Port: " + portName);
                    eventAggregator.GetEvent<SerialDeviceAddedEvent>().Publish(new(portName, deviceInfo?.Id, ConnectionTypes.SERIAL_UDP.ToString()));
                }
            }
        };

        watcher.Removed += (DeviceWatcher deviceWatcher,
            DeviceInformationUpdate deviceInfo) =>
        {
            // A removal is reported only while a device is tracked; the update carries just an id,
            // which is passed on to subscribers.
            if (deviceAdded)
            {
                deviceAdded = false;
                logger.LogDebug("DeviceInformation::Removed: " +
                    deviceInfo?.Id);
                eventAggregator.GetEvent<SerialDeviceRemovedEvent>().Publish(deviceInfo?.Id);
            }
        };

        watcher.Updated += (DeviceWatcher deviceWatcher,
            DeviceInformationUpdate deviceInfo) =>
        {
            logger.LogDebug("DeviceInformation::Updated: " +
                deviceInfo?.Id);
        };

        watcher.EnumerationCompleted += (DeviceWatcher deviceWatcher,
            object args) =>
        {
            logger.LogDebug("DeviceInformation::EnumerationCompleted");
        };

        watcher.Stopped += (DeviceWatcher deviceWatcher,
            object args) =>
        {
            logger.LogDebug($"DeviceInformation::Stopped: {args}");
        };
        // All handlers are attached before Start, so no enumeration events are missed.
        watcher.Start();
    }
}
