using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Jobs;

namespace ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Components
{
    /// <summary>
    /// The unit of work of an electronic-component mass edit: bulk property updates, entity-change
    /// rows, and the allowed-media, denied-media and door-group assignments its appliers write.
    /// </summary>
    public interface IElectronicComponentsMassEditUnitOfWork : IUnitOfWork,
        IBulkUpdate<ElectronicComponent>, IBulkInsert<EntityChange>,
        IAllowedMediaUnitOfWork, IDeniedMediaUnitOfWork, IAssignedDoorGroupsUnitOfWork
    {
    }
}
