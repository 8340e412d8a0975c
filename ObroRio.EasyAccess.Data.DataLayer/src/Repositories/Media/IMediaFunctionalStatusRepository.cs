using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Localization;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Data.Model.Media;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Media
{
    /// <summary>
    /// The members callers use of <see cref="MediaFunctionalStatusRepository"/>.
    /// </summary>
    public interface IMediaFunctionalStatusRepository : ILocalizationKeyCodeTableRepository<FunctionalStatus>
    {

    }
}
