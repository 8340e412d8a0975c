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

    /// <summary>
    /// The names the workflow steps return: every kind of success lets the workflow go on and is
    /// reported as Success, every kind of error ends it as a Failure.
    /// </summary>
    Ok = Success,
    NoError = Success,
    Continue = Success,
    FinishedSucceed = Success,
    ExitWithError = Failure,
    FinishedFailed = Failure,
}
