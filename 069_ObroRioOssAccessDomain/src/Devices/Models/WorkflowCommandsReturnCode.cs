namespace ObroRio.OssAccess.Domain.Devices.Models;

public enum WorkflowCommandsReturnCode
{
    NotFound = 0,
    LossOfCommunication = 1,
    Failure = 2,
    Canceled = 3,
    /// <summary>
    /// Success is 100, apart from the failure codes counting up from zero.
    /// </summary>
    Success = 100,
}
