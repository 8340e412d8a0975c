namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Jobs
{
    using ObroRio.EasyAccess.Data.Model.Jobs;
    using Utility.Logging;

    /// <summary>
    /// The members callers use of <see cref="JobTransferStatusRepository"/>.
    /// </summary>
    public interface IJobTransferStatusRepository : ILocalizationKeyCodeTableRepository<JobTransferStatus>
    {

    }
}
