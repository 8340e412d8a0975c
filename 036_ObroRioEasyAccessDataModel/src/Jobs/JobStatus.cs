namespace ObroRio.EasyAccess.Data.Model.Jobs
{
    /// <summary>
    /// Outcome of a job on an ELM device (table Jobs.JobStatusCodeList).
    /// </summary>
    public class JobStatus : LocalizationKeyCodeTable
    {
        public const int Completed = 1;
        public const int Overwritten = 2;
    }
}
