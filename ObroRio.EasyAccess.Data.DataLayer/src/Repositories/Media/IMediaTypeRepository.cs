using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Media
{
    /// <summary>
    /// The members callers use of <see cref="MediaTypeRepository"/>.
    /// </summary>
    public interface IMediaTypeRepository : ILocalizationKeyCodeTableRepository<Model.Media.MediumType>
    {

    }
}
