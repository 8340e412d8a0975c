/*
 * Code-table repository for LanguageOption rows; all lookup behaviour comes from
 * LocalizationKeyCodeTableRepository, and nothing is added here.
 */
using ObroRio.EasyAccess.Data.Model.Common;
using ObroRio.EasyAccess.Data.Model.UserPreferences;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Application
{
    public class LanguageOptionRepository : LocalizationKeyCodeTableRepository<LanguageOption>, ILanguageOptionRepository
    {
        public LanguageOptionRepository(IUnitOfWork unitOfWork, ILogger logger)
            : base(unitOfWork, logger)
        {
        }
    }
}
