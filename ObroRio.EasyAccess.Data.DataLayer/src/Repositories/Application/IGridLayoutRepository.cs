/*
 * Looks up one grid layout by grid name, user and nullable philosophy id, lists every layout, and
 * deletes by user id.
 */
using System.Linq;
using ObroRio.EasyAccess.Data.Model.UserPreferences;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Application
{
    public interface IGridLayoutRepository : IRepository<GridLayout, int>
    {
        GridLayout LoadForGridAndUserAndPhilosophy(string gridName, int userId, int? philosophyId);
        IQueryable<GridLayout> LoadAllLayout();
        void DeleteAllForUser(int userId);
    }
}
