/*
 * Stores the quick access toolbar layout, which SaveQATForUser takes as an XML string keyed by
 * user id alone.
 */
using System.Linq;
using ObroRio.EasyAccess.Data.Model.UserPreferences;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Application
{
    public interface IQuickAccessToolbarLayoutRepository : IRepository<QuickAccessToolbarLayout, int>
    {
        QuickAccessToolbarLayout LoadQATForUser(int userId);
        IQueryable<QuickAccessToolbarLayout> LoadAllQAT();
        void SaveQATForUser(string xmlData, int userId);
    }
}
