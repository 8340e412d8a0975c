/*
 * A single command that runs against a communicator and reports to a response handler.
 */
namespace ObroRio.OssAccess.Domain.Devices.Models;

public interface ICommandExecution
{
    Task ExecuteAsync(IDeviceCommunicator communicator, IResponse responseHandler);
}
