/*
 * Queries people plainly, with chosen property lambdas, or with details, and returns a person's
 * Photo by person id.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Data.Model.People;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.People
{
    public interface IPersonRepository : IRepository<Person, int>
    {
        IQueryable<Person> All { get; }

        IQueryable<Person> AllIncluding(params Expression<Func<Person, object>>[] includeProperties);

        IQueryable<Person> AllWithDetails();

        Photo GetPhoto(int personId);
    }
}
