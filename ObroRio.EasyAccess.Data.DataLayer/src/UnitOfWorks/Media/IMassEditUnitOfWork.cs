using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Media
{
    /// <summary>
    /// The unit of work of a media mass edit: bulk property updates, entity-change rows, and the
    /// assignments its appliers write through the narrower unit-of-work interfaces.
    /// </summary>
    public interface IMassEditUnitOfWork : IUnitOfWork,
        IBulkUpdate<IStandardUseElectronicMedium>, IBulkInsert<EntityChange>,
        IScListMediumUnitOfWork, IAllowedComponentsUnitOfWork, IDeniedComponentsUnitOfWork,
        IMediumTimeProfileUnitOfWork, IMediumAccessProfilesUnitOfWork
    {
    }
}
