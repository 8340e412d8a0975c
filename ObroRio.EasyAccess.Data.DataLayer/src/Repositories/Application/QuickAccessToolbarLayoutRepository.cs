/*
 * Loads and saves one serialized quick access toolbar layout per user. Saving builds on loading:
 * the stored or new layout gets the XML, goes through InsertOrUpdate, and is committed at once
 * with the shared unit of work.
 */
using System.Linq;
using ObroRio.EasyAccess.Data.Model.UserPreferences;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Application
{
    public class QuickAccessToolbarLayoutRepository : Repository<QuickAccessToolbarLayout, int>, IQuickAccessToolbarLayoutRepository
    {
        /// <summary>
        /// Kept so SaveQATForUser can commit right after queuing the change.
        /// </summary>
        private readonly IUnitOfWork unitOfWork;

        public QuickAccessToolbarLayoutRepository(IUnitOfWork unitOfWork, ILogger logger)
            : base(unitOfWork, logger)
        {
            this.unitOfWork = unitOfWork;
        }

        public QuickAccessToolbarLayout LoadQATForUser(int userId)
        {
            // Find the selected QAT layout from the database
            var returnValue = this.All.FirstOrDefault(qatLayout => qatLayout.UserId == userId);
            // A missing layout becomes a new unsaved one for this user, so saving it inserts the
            // first row.
            if (returnValue == null)
            {
                returnValue = new QuickAccessToolbarLayout();
                returnValue.UserId = userId;
            }
            return returnValue;
        }
        public IQueryable<QuickAccessToolbarLayout> LoadAllQAT()
        {
            return this.All;
        }

        /// <summary>
        /// Replaces the whole serialized layout; the earlier XML is not merged with the new data.
        /// </summary>
        public void SaveQATForUser(string xmlData, int userId)
        {
            // Save selected layout
            var qatLayout = this.LoadQATForUser(userId);
            qatLayout.SerializedLayout = xmlData;
            this.InsertOrUpdate(qatLayout);
            this.unitOfWork.SaveChanges();
        }
    }
}
