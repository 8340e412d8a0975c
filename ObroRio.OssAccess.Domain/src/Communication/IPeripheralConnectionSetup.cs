/*
 * Opens a peripheral link from a settings string and returns its handler.
 */
namespace ObroRio.OssAccess.Domain.Communication;

public interface IPeripheralConnectionSetup
{
    Task<IPeripheralConnectionHandler> ConnectAsync(string connectionSettings);
}
