/*
 * Repository for Designation entities keyed by int; it adds nothing to its
 * RepositoryForLockingplan base beyond forwarding the unit of work and logger.
 */
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Data.Model.Media;
using Utility.Logging;
using System.Data.Entity;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Media
{
    public class DesignationRepository : RepositoryForLockingplan<Designation, int>, IDesignationRepository
    {
        public DesignationRepository(IUnitOfWork unitOfWork, ILogger logger) : base(unitOfWork, logger)
        {
        }
    }
}
