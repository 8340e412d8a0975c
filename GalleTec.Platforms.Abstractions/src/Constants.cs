namespace GalleTec.Platforms.Abstractions;

/// <summary>
/// Constants for Bluetooth Low Energy (BLE) devices.
/// </summary>
/// <remarks>
/// This class defines constants for BLE-related configuration settings.
/// </remarks>
public static class Constants
{
    /// <summary>
    /// The namespace for the BLE peripheral connector.
    /// </summary>
    public static readonly string PeripheralConnectorNamespace = "Peripheral:Ble";

    /// <summary>
    /// The name of the BLE peripheral connector.
    /// </summary>
    public static readonly string PeripheralConnectorName = "Peripheral:Name";

    /// <summary>
    /// The namespace for the BLE peripheral connector name.
    /// </summary>
    public static readonly string PeripheralConnectorBleName = $"{PeripheralConnectorNamespace}:Name";

    /// <summary>
    /// The namespace for the BLE peripheral connector address.
    /// </summary>
    public static readonly string PeripheralConnectorBleAddress = $"{PeripheralConnectorNamespace}:Address";
}
