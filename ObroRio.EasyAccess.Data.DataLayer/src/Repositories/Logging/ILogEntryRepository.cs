/*
 * Queries log entries plainly or with chosen property lambdas, and deletes entries by a DateTime
 * cutoff, in the same shape as the error log repository.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Data.Model.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Logging
{
    public interface ILogEntryRepository : IRepository<LogEntry, int>
    {
        IQueryable<LogEntry> All { get; }

        IQueryable<LogEntry> AllIncluding(params Expression<Func<LogEntry, object>>[] includeProperties);

        void DeleteByExecuteSqlCommand(DateTime logDateTimeBefore);
    }
}
