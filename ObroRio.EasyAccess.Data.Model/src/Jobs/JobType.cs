namespace ObroRio.EasyAccess.Data.Model.Jobs
{
    /// <summary>
    /// What a job is written to (table Jobs.JobTypeCodeList).
    /// </summary>
    public class JobType : LocalizationKeyCodeTable
    {
        public const int Medium = 1;
        public const int ElectronicComponent = 2;
        public const int UiuDevice = 3;
        public const int VntDevice = 4;
        public const int Transfer = 5;
    }
}
