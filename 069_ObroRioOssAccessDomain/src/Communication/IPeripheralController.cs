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
}
