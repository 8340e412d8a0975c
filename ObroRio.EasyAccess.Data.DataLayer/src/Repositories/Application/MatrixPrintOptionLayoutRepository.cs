/*
 * Loads and saves one serialized matrix print option layout per user and locking plan. Loading
 * falls back to a new unsaved layout with both keys set. Saving reuses that load, so one call
 * either updates the existing row or inserts a new one, then commits through the shared unit of
 * work.
 */
using System.Linq;
using ObroRio.EasyAccess.Data.Model.UserPreferences;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Application
{
    public class MatrixPrintOptionLayoutRepository : RepositoryForLockingplan<MatrixPrintOptionLayout, int>, IMatrixPrintOptionLayoutRepository
    {
        /// <summary>
        /// Kept so SaveMatrixPrintOptionForUser can commit its change at once.
        /// </summary>
        private readonly IUnitOfWork unitOfWork;

        public MatrixPrintOptionLayoutRepository(IUnitOfWork unitOfWork, ILogger logger)
            : base(unitOfWork, logger)
        {
            this.unitOfWork = unitOfWork;
        }

        public MatrixPrintOptionLayout LoadMatrixPrintOptionForUser(int userId, int lockingPlanId)
        {
            // Find the selected MatrixPrinterOption from the database
            var returnValue = this.AllForLockingplan(lockingPlanId).FirstOrDefault(qatLayout => qatLayout.UserId == userId);
            // No stored layout for this user in this plan, so the keys are set now and a later
            // InsertOrUpdate can add it as a new row.
            if (returnValue == null)
            {
                returnValue = new MatrixPrintOptionLayout();
                returnValue.UserId = userId;
                returnValue.LockingplanId = lockingPlanId;
            }
            return returnValue;
        }

        public IQueryable<MatrixPrintOptionLayout> LoadAllMatrixPrintOption()
        {
            return this.All;
        }

        /// <summary>
        /// Steps run in order: load or create the layout, replace its XML, queue the insert or
        /// update, then save. For user 5 in plan 2 with no row, a new row is created.
        /// </summary>
        public void SaveMatrixPrintOptionForUser(string xmlData, int userId, int lockingPlanId)
        {
            // Save selected layout
            var matrixPrintOptionLayout = this.LoadMatrixPrintOptionForUser(userId, lockingPlanId);
            matrixPrintOptionLayout.SerializedLayout = xmlData;
            this.InsertOrUpdate(matrixPrintOptionLayout);
            this.unitOfWork.SaveChanges();
        }
    }
}
