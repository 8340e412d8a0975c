/*
 * Queries error logs, either plainly or with property selector lambdas. It also deletes entries by
 * a logDateTimeBefore cutoff.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Data.Model.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Logging
{
    public interface IErrorLogRepository : IRepository<ErrorLog, int>
    {
        IQueryable<ErrorLog> All { get; }

        IQueryable<ErrorLog> AllIncluding(params Expression<Func<ErrorLog, object>>[] includeProperties);

        void DeleteByExecuteSqlCommand(DateTime logDateTimeBefore);
    }
}
