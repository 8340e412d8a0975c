/*
 * Exposes hierarchies as an All query and redeclares Delete(Hierarchy) with new, which hides any
 * base member of the same signature.
 */
using System.Linq;
using ObroRio.EasyAccess.Data.Model.Components;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Components
{
    public interface IHierarchyRepository : IRepositoryForLockingplan<Hierarchy, int>
    {
        IQueryable<Hierarchy> All { get; }
        new void Delete(Hierarchy entity);
    }
}
