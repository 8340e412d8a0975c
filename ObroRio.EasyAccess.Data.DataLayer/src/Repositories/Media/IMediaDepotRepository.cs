/*
 * Queries media depots as an All query or with property selector lambdas, next to the generic
 * members.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Media
{
    public interface IMediaDepotRepository : IRepository<MediaDepot, int>
    {
        IQueryable<MediaDepot> All { get; }

        IQueryable<MediaDepot> AllIncluding(params Expression<Func<MediaDepot, object>>[] includeProperties);
    }
}
