namespace ObroRio.EasyAccess.Common.Localization.Model.Job.JobTransferStatus
{
    /// <summary>
    /// The job transfer states the job lists tell apart, with the ids of
    /// Data.Model.Jobs.JobTransferStatus (the texts are in <see cref="EnumNames"/>).
    /// </summary>
    public enum EnumValues
    {
        Available = 1,
        Edited = 2,
        Transferred = 3,
        StoredInJob = 4,
        Finished = 5
    }
}
