using System;
using ObroRio.EasyAccess.Data.DataLayer.Contexts;

namespace ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks
{
    /// <summary>
    /// Groups changes on one ISoltaTra and disposes of it with the unit of work.
    /// </summary>
    public interface IUnitOfWork : IDisposable
    {
        ISoltaTra Context { get; }
        /// <summary>
        /// Saves pending changes on behalf of a given locking plan and returns an int count.
        /// </summary>
        int SaveChanges(int lockingPlanId);
    }
}
