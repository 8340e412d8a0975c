/*
 * Opens a peripheral connection from a settings string and returns its handler.
 */
namespace GalleTec.Peripheries.Connector.Abstractions;

public interface IPeripheralConnectionSetup
{
    Task<IPeripheralConnectionHandler> ConnectAsync(string connectionSettings);
}
