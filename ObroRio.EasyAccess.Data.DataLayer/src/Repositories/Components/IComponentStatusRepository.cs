/*
 * Exposes component statuses as an All query, as an AllIncluding query that takes property
 * selector lambdas, and as a materialized id-to-name dictionary for lookups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Data.Model.Components;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Components
{
    public interface IComponentStatusRepository : IRepository<ComponentStatus, int>
    {
        IQueryable<ComponentStatus> All { get; }

        IQueryable<ComponentStatus> AllIncluding(
            params Expression<Func<ComponentStatus, object>>[] includeProperties);

        IDictionary<int, string> GetIdsAndNamesDictionary();
    }
}
