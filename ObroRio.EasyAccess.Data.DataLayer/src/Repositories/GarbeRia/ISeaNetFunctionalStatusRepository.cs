using ObroRio.EasyAccess.Data.Model.GarbeRia;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.GarbeRia
{
    /// <summary>
    /// The members callers use of <see cref="SeaNetFunctionalStatusRepository"/>.
    /// </summary>
    public interface ISeaNetFunctionalStatusRepository : ILocalizationKeyCodeTableRepository<SeaNetFunctionalStatus>
    {

    }
}
