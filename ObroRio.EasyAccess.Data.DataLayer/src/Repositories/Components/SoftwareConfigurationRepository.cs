/*
 * Gives access to the software configuration code table through the generic localization-key
 * code-table repository, with no behaviour of its own.
 */
using ObroRio.EasyAccess.Data.Model.Components;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Components
{
    public class SoftwareConfigurationRepository : LocalizationKeyCodeTableRepository<SoftwareConfiguration>, ISoftwareConfigurationRepository
    {
        public SoftwareConfigurationRepository(IUnitOfWork unitOfWork, ILogger logger) : base(unitOfWork, logger)
        {
        }
    }
}
