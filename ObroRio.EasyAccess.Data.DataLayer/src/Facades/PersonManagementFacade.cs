/*
 * Bundles a unit of work with the person, person group and person status repositories, so callers
 * get them together as one dependency. The constructor stores each injected instance as given, and
 * the properties can only be set from inside the class.
 */
namespace ObroRio.EasyAccess.Data.DataLayer.Facades
{
    using ObroRio.EasyAccess.Data.DataLayer.Repositories;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.People;

    public class PersonManagementFacade : IPersonManagementFacade
    {
        #region CONSTRUCTORS

        /// <summary>
        /// No argument is checked for null here, so a null repository is simply stored and exposed
        /// unchanged through its property.
        /// </summary>
        public PersonManagementFacade(IUnitOfWork unitOfWork,
                                      IPersonRepository personRepository,
                                      IPersonGroupRepository groupRepository,
                                      IPersonStatusRepository statusRepository)
        {
            this.UnitOfWork = unitOfWork;
            this.StatusRepository = statusRepository;
            this.GroupRepository = groupRepository;
            this.PersonRepository = personRepository;
        }

        #endregion
        #region PROPERTIES

        /// <inheritdoc />
        public IUnitOfWork UnitOfWork { get; private set; }
        /// <inheritdoc />
        public IPersonRepository PersonRepository { get; private set; }

        /// <inheritdoc />
        public IPersonGroupRepository GroupRepository { get; private set; }

        /// <inheritdoc />
        public IPersonStatusRepository StatusRepository { get; private set; }

        #endregion
    }
}
