using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.People;
using ObroRio.EasyAccess.Data.Model.People;

namespace ObroRio.EasyAccess.Data.DataLayer.Facades
{
    /// <summary>
    /// Defines members that can be used to manage and manipulate the following entities:
    /// <see cref="Person"/>, <see cref="PersonGroup"/> and <see cref="PersonStatus"/>.
    /// </summary>
    public interface IPersonManagementFacade
    {
        /// <summary>
        /// Gets the current <see cref="IUnitOfWork"/> implementation.
        /// </summary>
        IUnitOfWork UnitOfWork { get; }

        /// <summary>
        /// Gets the current <see cref="IPersonRepository"/> implementation.
        /// </summary>
        IPersonRepository PersonRepository { get; }

        /// <summary>
        /// Gets the current <see cref="IPersonGroupRepository"/> implementation.
        /// </summary>
        IPersonGroupRepository GroupRepository { get; }

        /// <summary>
        /// Gets the current <see cref="IPersonStatusRepository"/> implementation.
        /// </summary>
        IPersonStatusRepository StatusRepository { get; }
    }
}
