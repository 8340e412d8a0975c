/*
 * Stores per-user grid layouts, keyed by navigation path, user id and optional philosophy id. A
 * lookup always returns a layout: the stored match, a new blank one carrying the requested keys,
 * or the same blank one after a logged failure. It can also expose every layout or remove all of a
 * user's layouts by id.
 */
using ObroRio.EasyAccess.Data.Model.UserPreferences;
using System;
using System.Linq;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Application
{
    public class GridLayoutRepository : Repository<GridLayout, int>, IGridLayoutRepository
    {
        /// <summary>
        /// Kept so the catch block in LoadForGridAndUserAndPhilosophy can log failures.
        /// </summary>
        private readonly ILogger logger;

        public GridLayoutRepository(IUnitOfWork unitOfWork, ILogger logger)
            : base(unitOfWork, logger)
        {
            this.logger = logger;
        }

        public GridLayout LoadForGridAndUserAndPhilosophy(string gridName, int userId, int? philosophyId)
        {
            try
            {
                var returnValue = All.FirstOrDefault(gl => gl.UserId == userId && gl.NavigationPath == gridName && gl.PhilosophyId == philosophyId);
                // A blank layout already carries its lookup keys, so the caller can fill it in and
                // save it as a new row.
                if (returnValue == null)
                {
                    returnValue = new GridLayout();
                    returnValue.NavigationPath = gridName;
                    returnValue.UserId = userId;
                    returnValue.PhilosophyId = philosophyId;
                }
                return returnValue;
            }
            catch (Exception ex)
            {
                logger.Error(ex, "LoadForGridAndUserAndPhilosophy failed");
                // The query error is logged and then swallowed, so callers never see an exception
                // or a null from this lookup.
                return new GridLayout() { NavigationPath = gridName, UserId = userId, PhilosophyId = philosophyId };
            }
        }

        public IQueryable<GridLayout> LoadAllLayout()
        {
            return this.All;
        }

        public void DeleteAllForUser(int userId)
        {
            // Only the ids are selected from the query, and each matching row is removed through
            // the base Delete(int).
            foreach (var gl in All.Where(gl => gl.UserId == userId).Select(gl => gl.Id))
                Delete(gl);
        }
    }
}
