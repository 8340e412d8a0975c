using ObroRio.EasyAccess.Data.Model.Jobs;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Jobs
{
    /// <summary>
    /// The members callers use of <see cref="JobTypeRepository"/>.
    /// </summary>
    public interface IJobTypeRepository : ILocalizationKeyCodeTableRepository<JobType>
    {

    }
}
