/*
 * Repository for Role entities; it adds no members and passes the unit of work and logger straight
 * to LocalizationKeyCodeTableRepository.
 */
using System.Data.SqlClient;
using ObroRio.EasyAccess.Common.Core;
using ObroRio.EasyAccess.Data.Model.Security;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Security
{
    public class RoleRepository : LocalizationKeyCodeTableRepository<Role>, IRoleRepository
    {
        public RoleRepository(IUnitOfWork unitOfWork, Utility.Logging.ILogger logger) : base(unitOfWork, logger) {}
    }
}
