/*
 * A device command workflow: commands sent before and after, a command list built from data
 * access, success and error hooks, cancellation, and a status text.
 */
namespace ObroRio.OssAccess.Domain.Devices.Models;

public interface IGenerateDeviceCommands
{
    string Status { get; }

    Task<WorkflowCommandsReturnCode> SendListOfForSendCommands(IDeviceCommunicationHandler deviceCommunication);

    ICommandExecutionList GetListOfCommandsFromDataAccess();

    Task<WorkflowCommandsReturnCode> SendListOfAfterSendCommands(IDeviceCommunicationHandler deviceCommunication);

    void OnSuccess(IResponse response);

    bool HandleDataAccessError(IDeviceCommunicationHandler deviceCommunication);

    void Cancel();
}
