using ObroRio.EasyAccess.Data.DataLayer.Repositories.LockingPlans;

using ObroRio.EasyAccess.Data.Model.GarbeRia;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.GarbeRia
{
    /// <summary>
    /// The default repository for SeaNet synchronizations.
    /// </summary>    
    public class SynchronizationRepository : RepositoryForLockingplan<Synchronization, int>, ISynchronizationRepository
    {
        #region Constructors and Destructors

        /// <summary>Initializes a new instance of the <see cref="SynchronizationRepository"/> class.</summary>
        /// <param name="unitOfWork">The unit Of Work.</param>
        /// <param name="logger">The logger.</param>
        public SynchronizationRepository(IUnitOfWork unitOfWork, ILogger logger)
            : base(unitOfWork, logger)
        {
        }

        #endregion

    }
}
