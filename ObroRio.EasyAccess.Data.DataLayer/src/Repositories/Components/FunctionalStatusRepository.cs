/*
 * Gives access to the component functional status code table through the generic localization-key
 * code-table repository, with no behaviour of its own.
 */
using ObroRio.EasyAccess.Data.Model.Components;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Components
{
    public class FunctionalStatusRepository : LocalizationKeyCodeTableRepository<ComponentFunctionalStatus>, IFunctionalStatusRepository
    {
        public FunctionalStatusRepository(IUnitOfWork unitOfWork, ILogger logger) : base(unitOfWork, logger)
        {
        }
    }
}
