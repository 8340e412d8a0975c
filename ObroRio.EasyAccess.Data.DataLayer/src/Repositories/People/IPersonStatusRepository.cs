/*
 * Lists person statuses as a query or as a materialized id-to-name dictionary.
 */
using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Data.Model.People;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.People
{
    public interface IPersonStatusRepository : IRepository<PersonStatus, int>
    {
        IQueryable<PersonStatus> All { get; }
        IDictionary<int, string> GetIdsAndNamesDictionary();
    }
}
