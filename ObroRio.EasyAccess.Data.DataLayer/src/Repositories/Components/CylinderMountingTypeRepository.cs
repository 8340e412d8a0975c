/*
 * Code-table repository for cylinder mounting types with no behaviour of its own; all lookup and
 * persistence comes from LocalizationKeyCodeTableRepository.
 */
using Utility.Logging;
using ObroRio.EasyAccess.Data.DataLayer;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.Model.Components;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Components
{
    public class CylinderMountingTypeRepository : LocalizationKeyCodeTableRepository<CylinderMountingType>, ICylinderMountingTypeRepository
    {
        public CylinderMountingTypeRepository(IUnitOfWork unitOfWork, ILogger logger)
            : base(unitOfWork, logger)
        { }
    }
}
