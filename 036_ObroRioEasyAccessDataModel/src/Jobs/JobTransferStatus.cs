namespace ObroRio.EasyAccess.Data.Model.Jobs
{
    /// <summary>
    /// State of a job transfer (table Jobs.JobTransferStatusCodeList). Available, Edited and
    /// Transferred jobs are active, StoredInJob and Finished ones archived; a job transferred again
    /// and again without finishing counts as failing. The ids 1 to 5 are those the job lists switch on.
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
        public const int InProgress = 7;
        public const int TransmissionFailed = 8;
        public const int Cancelled = 9;
        public const int Reverted = 10;
        public const int Transferring = 11;
        public const int BackTransferring = 12;
        public const int WaitForRelease = 13;
        public const int AdaptionPending = 14;
        public const int Confirmed = 15;
        public const int Completed = 16;
        public const int Done = 17;
        public const int Ok = 18;
        public const int Fail = 19;
        public const int Error = 20;
        public const int Aborted = 21;
        public const int WriteableUnknown = 22;
        public const int Uebertragung = 23;
        public const int Erledigt = 24;
        public const int Gescheitert = 25;
        public const int KeinBedarf = 26;
    }
}
