using ObroRio.EasyAccess.Data.Model.Media;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Media
{
    /// <summary>
    /// The members callers use of <see cref="MultiApplicationRepository"/>.
    /// </summary>
    public interface IMultiApplicationRepository : ILocalizationKeyCodeTableRepository<MultiApplication>
    {

    }
}
