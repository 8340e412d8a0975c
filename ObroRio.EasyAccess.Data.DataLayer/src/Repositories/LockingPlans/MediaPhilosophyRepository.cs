/*
 * Exposes media philosophies through the localization-key code table base repository, adding no
 * members of its own beyond wiring the unit of work and logger.
 */
namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.LockingPlans
{
    using System.Data.Entity;
    using Model.LockingPlans;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
    using Utility.Logging;

    /// <summary>
    /// Represents repository for access to media philosophies.
    /// </summary>
    public class MediaPhilosophyRepository : LocalizationKeyCodeTableRepository<MediaPhilosophy>, IMediaPhilosophyRepository
    {
        #region Constuctor

        /// <summary>
        /// Passes the shared unit of work and logger straight to the base class; all querying and
        /// validation for media philosophies comes from there.
        /// </summary>
        public MediaPhilosophyRepository(IUnitOfWork unitOfWork, ILogger logger) : base(unitOfWork, logger)
        {
        }

        #endregion
    }
}
