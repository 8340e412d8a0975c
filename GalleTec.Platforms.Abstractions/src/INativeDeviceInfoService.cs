using System;
using Plugin.BLE.Abstractions.Contracts;

namespace GalleTec.Platforms.Abstractions;

/// <summary>
/// Platform-specific device facts; BluetoothStateChanged passes the new Plugin.BLE state, while
/// IsBluetoothEnabled reads the current value on demand.
/// </summary>
public interface INativeDeviceInfoService
{
    /// <summary>
    /// Occurs when the Bluetooth state changes.
    /// </summary>
    event EventHandler<BluetoothState>? BluetoothStateChanged;

    /// <summary>
    /// Gets the total physical memory of the device.
    /// </summary>
    ulong TotalPhysicalMemory { get; }

    /// <summary>
    /// Gets the serial number of the device.
    /// </summary>
    string SerialNumber { get; }

    /// <summary>
    /// Gets a value indicating whether Bluetooth is enabled on the device.
    /// </summary>
    bool IsBluetoothEnabled { get; }
}
