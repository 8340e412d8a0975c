/*
 * Stores matrix print options per user and locking plan. SaveMatrixPrintOptionForUser takes them
 * as an XML string, and the load method reads them back for the same pair.
 */
using System.Linq;
using ObroRio.EasyAccess.Data.Model.UserPreferences;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Application
{
    public interface IMatrixPrintOptionLayoutRepository : IRepository<MatrixPrintOptionLayout, int>
    {
        MatrixPrintOptionLayout LoadMatrixPrintOptionForUser(int userId, int lockingPlanId);
        IQueryable<MatrixPrintOptionLayout> LoadAllMatrixPrintOption();
        void SaveMatrixPrintOptionForUser(string xmlData, int userId, int lockingPlanId);
    }
}
