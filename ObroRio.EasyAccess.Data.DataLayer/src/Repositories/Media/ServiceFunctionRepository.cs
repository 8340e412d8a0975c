/*
 * Code-table repository for ServiceFunction entries; LocalizationKeyCodeTableRepository supplies
 * the behaviour, and this class only forwards its dependencies.
 */
using ObroRio.EasyAccess.Data.Model.Media;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Media
{
    public class ServiceFunctionRepository : LocalizationKeyCodeTableRepository<ServiceFunction>, IServiceFunctionRepository
    {
        public ServiceFunctionRepository(IUnitOfWork unitOfWork, ILogger logger)
            : base(unitOfWork, logger)
        {
        }
    }
}
