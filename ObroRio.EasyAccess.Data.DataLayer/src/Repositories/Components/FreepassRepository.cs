/*
 * Gives access to the freepass mode code table through the generic localization-key code-table
 * repository, with no behaviour of its own.
 */
using ObroRio.EasyAccess.Data.Model.Components;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Components
{
    public class FreepassRepository : LocalizationKeyCodeTableRepository<FreepassMode>, IFreepassRepository
    {
        public FreepassRepository(IUnitOfWork unitOfWork, ILogger logger) : base(unitOfWork, logger)
        {
        }
    }
}
