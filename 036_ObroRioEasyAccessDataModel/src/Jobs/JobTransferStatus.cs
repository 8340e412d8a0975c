namespace ObroRio.EasyAccess.Data.Model.Jobs
{
    /// <summary>
    /// State of a job transfer (table Jobs.JobTransferStatusCodeList). A failed transfer has the
    /// code 3, which the job managers count when they decide whether to give up a job.
    /// </summary>
    public class JobTransferStatus : LocalizationKeyCodeTable
    {
        public const int Pending = 1;
        public const int InProgress = 2;
        public const int TransmissionFailed = 3;
        public const int Finished = 4;
        public const int Cancelled = 5;
        public const int Reverted = 6;
        public const int Transferring = 7;
        public const int Transferred = 8;
        public const int BackTransferring = 9;
        public const int WaitForRelease = 10;
        public const int AdaptionPending = 11;
        public const int Confirmed = 12;
        public const int Completed = 13;
        public const int Done = 14;
        public const int Ok = 15;
        public const int Fail = 16;
        public const int Error = 17;
        public const int Aborted = 18;
        public const int WriteableUnknown = 19;
        public const int Uebertragung = 20;
        public const int Erledigt = 21;
        public const int Gescheitert = 22;
        public const int KeinBedarf = 23;
    }
}
