using GalleTec.Protocols.SepProtocol.Peripheral.Master;
using ObroRio.OssAccess.Domain.Devices;
using ObroRio.OssAccess.Domain.Devices.Models;

namespace ObroRio.OssAccess.Domain.Communication;

/// <summary>
/// Also a device communicator, so callers can send to the adapter or the connected device through
/// one object.
/// </summary>
public interface IPeripheralController : IDeviceCommunicationHandler
{
    StartupMedium StartupMedium { get; }
    PeripheralState State { get; }
    Task ConnectAsync(ConnectionTypes type, string settings);
    void Disconnect();
    Task<bool> ConnectComponentAsync(ComponentConnectionSettingsOss settings);
    ValueTask<int> GetNumberOfHopsAsync();
    bool IsInState(PeripheralState state);
    /// <summary>
    /// One medium is tracked at a time; UnregisterMedium takes no argument.
    /// </summary>
    void RegisterMedium(StartupMedium medium);
    void UnregisterMedium();
    bool MediumHasStamp(string stamp);
    /// <summary>
    /// Asks the peripheral for the component that takes the startup medium's stamp and UID; a
    /// found component comes with the settings that connect to it.
    /// </summary>
    Task<OssComponentSearchResult> SearchOssComponentAsync();
    /// <summary>
    /// The bus commands of the component updater's two-hop MK2 step: give the connected component
    /// another UID, and find the devices on the bus again.
    /// </summary>
    Task<bool> ChangeUidAsync(ulong uid);
    Task LoadDevicesAsync();
}
