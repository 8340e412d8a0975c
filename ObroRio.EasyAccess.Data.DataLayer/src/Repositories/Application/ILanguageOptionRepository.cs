using ObroRio.EasyAccess.Data.Model.Common;
using ObroRio.EasyAccess.Data.Model.UserPreferences;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Application
{
    /// <summary>
    /// The members callers use of <see cref="LanguageOptionRepository"/>.
    /// </summary>
    public interface ILanguageOptionRepository : ILocalizationKeyCodeTableRepository<LanguageOption>
    {

    }
}
