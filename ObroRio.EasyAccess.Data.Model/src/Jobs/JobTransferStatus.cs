namespace ObroRio.EasyAccess.Data.Model.Jobs
{
    /// <summary>
    /// State of a job transfer (table Jobs.JobTransferStatusCodeList). Available, Edited and
    /// Transferred jobs are active, StoredInJob and Finished ones archived; a job transferred again
    /// and again without finishing counts as failing. The ids 1 to 5 are those the job lists switch on;
    /// the job manager and the import/export know no ids beyond 7.
    /// </summary>
    public class JobTransferStatus : LocalizationKeyCodeTable
    {
        public const int Available = 1;
        public const int Edited = 2;
        public const int Transferred = 3;
        public const int StoredInJob = 4;
        public const int Finished = 5;
        /// <summary>
        /// The name the job manager gives an Available job (one made of changes not yet sent); not a
        /// constant of its own, so the id-to-name table keeps one name for id 1.
        /// </summary>
        public static readonly int Pending = Available;
        public const int Cancelled = 6;
        /// <summary>
        /// A job the device dropped unfinished: it is given up like a final state, yet can still
        /// change, and its changes wait to be sent again.
        /// </summary>
        public const int WaitForRelease = 7;
    }
}
