namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.ViewModels
{
    /// <summary>
    /// Represents the results of the job response processing by the interface jobs manager
    /// </summary>
    public enum JobExecutionResult
    {
        /// <summary>
        /// Only this value means the jobs completed; each other value names a kind of failure.
        /// </summary>
        Success, // after the execution if the jobs succeeded
        CommunicationFailure, // after the execution if the jobs encountered communication failure
        IncorrectMedium, // after the execution if the jobs encountered unexpected or incorrect medium
        CorruptedData, // after the execution if the jobs encountered some senseless or corrupted data
        ExecutionFailure, // after the execution if the jobs encountered some kind of failure during its execution
    }
}
