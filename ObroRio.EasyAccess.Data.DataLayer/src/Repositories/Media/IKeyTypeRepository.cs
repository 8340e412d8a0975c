using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Media
{
    /// <summary>
    /// The members callers use of <see cref="KeyTypeRepository"/>.
    /// </summary>
    public interface IKeyTypeRepository : ILocalizationKeyCodeTableRepository<Model.Media.KeyType>
    {

    }
}
