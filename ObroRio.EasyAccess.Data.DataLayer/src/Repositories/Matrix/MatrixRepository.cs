/*
 * Gives access to Matrix entities keyed by int through the lockingplan-specific generic repository
 * base, adding no members beyond the constructor.
 */
namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Matrix
{
    using System.Data.Entity;
    using Model.Matrix;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
    using Utility.Logging;

    /// <summary>
    /// Repository for matrix entities.
    /// </summary>
    public class MatrixRepository : RepositoryForLockingplan<Model.Matrix.Matrix, int>, IMatrixRepository
    {
        #region Constructor

        /// <summary>
        /// Forwards the unit of work and logger to the base class; nothing else is set up here.
        /// </summary>
        public MatrixRepository(IUnitOfWork unitOfWork, ILogger logger) : base(unitOfWork, logger)
        {

        }

        #endregion
    }
}
