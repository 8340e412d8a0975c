/*
 * Reads person groups as a query, with details, or as an id-to-name dictionary. HasPersonAssigned
 * checks whether a group has any person assigned.
 */
using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Data.Model.People;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.People
{
    public interface IPersonGroupRepository : IRepository<PersonGroup, int>
    {
        IQueryable<PersonGroup> All { get; }
        IDictionary<int, string> GetIdsAndNamesDictionary();

        bool HasPersonAssigned(int personGroupId);
        IQueryable<PersonGroup> GetAllWithDetails();
    }
}
