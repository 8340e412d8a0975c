/*
 * Code-table repository for KeyType; its base class supplies all behaviour, and this class only
 * forwards its dependencies.
 */
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Media
{
    public class KeyTypeRepository : LocalizationKeyCodeTableRepository<Model.Media.KeyType>, IKeyTypeRepository
    {
        public KeyTypeRepository(IUnitOfWork unitOfWork, ILogger logger) : base(unitOfWork, logger)
        {
        }
    }
}
