/*
 * Adds only an All query of mechanical components to the locking plan repository members.
 */
using System.Linq;
using ObroRio.EasyAccess.Data.Model.Components;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Components
{
    public interface IMechanicalComponentRepository : IRepositoryForLockingplan<MechanicalComponent, int>
    {
        IQueryable<MechanicalComponent> All { get; }
    }
}
