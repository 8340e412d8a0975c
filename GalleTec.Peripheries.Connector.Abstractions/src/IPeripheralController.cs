/*
 * Adds connection type, state queries and startup-medium registration to device communication.
 */
namespace GalleTec.Peripheries.Connector.Abstractions;

public interface IPeripheralController : IDeviceCommunicationHandler
{
    IStartupMedium StartupMedium { get; }
    PeripheralState State { get; }
    ConnectionTypes ConnectionType { get; }

    Task ConnectAsync(ConnectionTypes type, string settings);
    void Disconnect();

    ValueTask<int> GetNumberOfHopsAsync();

    /// <summary>
    /// PeripheralState has aliases that share values, such as BusPowered and ConnectingOff.
    /// </summary>
    bool IsInState(PeripheralState state);
    void RegisterMedium(IStartupMedium medium);
    void UnregisterMedium();
}
