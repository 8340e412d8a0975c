/*
 * Acts as a service layer over the person, person group and person status repositories, and passes
 * most calls straight through to them. It adds four things of its own: lockingplan filtering of
 * people, lazily cached id-to-name dictionaries for groups and statuses, in-memory bookkeeping
 * when media change owner, and a management log entry when a person's status changes. The
 * constructor reads the user's permission once into showAllPersons, which then decides both the
 * filter in QueryAllPeople and whether CreateNewPerson pre-assigns the current lockingplan.
 * EndEdit reads status names through the same cache that GetStatusIdsAndNames fills.
 */
using GalleTec.Utility.Core;
using ObroRio.EasyAccess.Common.Core.Reports;
using ObroRio.EasyAccess.Common.Localization.Services;
using ObroRio.EasyAccess.Common.Services.Manipulators;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Media;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.People;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Reports;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.People;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using Utility.Logging;

namespace ObroRio.EasyAccess.Common.Services
{
    /// <summary>
    /// Verantwortlich für die Definitionen der Personaldatenverwaltung
    /// </summary>
    public class PeopleManager : IPeopleManager
    {
        private readonly ILogger logger;
        private readonly ILoggingManager loggingManager;

        private readonly IPersonRepository personRepository;
        private readonly IPersonGroupRepository groupRepository;
        private readonly IPersonStatusRepository statusRepository;

        private readonly ICurrentUserManager userManager;
        private readonly IMediaRepository mediaRepository;
        private readonly IReportDefinitionRepository definitionRepository;
        private readonly ILockingplanManager lockingplanManager;

        /// <summary>
        /// temporär genutzt
        /// </summary>
        private readonly bool showAllPersons;

        /// <summary>
        /// Both caches stay null until the first GetGroupsIdsAndNames or GetStatusIdsAndNames call
        /// and then keep that result. Nothing in this class clears them when groups or statuses are
        /// inserted, updated or deleted, so callers pass refresh = true to reload them.
        /// </summary>
        private IDictionary<int, string> preloadedGroups;
        private IDictionary<int, string> preloadedStatuses;

        /// <summary>
        /// The permission flag is computed once here, so a change to the current user's rights
        /// after construction has no effect on this instance.
        /// </summary>
        public PeopleManager(ILogger logger, IPersonRepository personRepository, IPersonGroupRepository groupRepository,
            IPersonStatusRepository statusRepository, ICurrentUserManager userManager, IMediaRepository mediaRepository, IReportDefinitionRepository definitionRepository, ILockingplanManager lockingplanManager, ILoggingManager loggingManager)
        {
            if (logger == null)
            {
                throw new System.ArgumentNullException(nameof(logger));
            }
            if (personRepository == null)
            {
                throw new System.ArgumentNullException(nameof(personRepository));
            }
            if (groupRepository == null)
            {
                throw new System.ArgumentNullException(nameof(groupRepository));
            }
            if (statusRepository == null)
            {
                throw new System.ArgumentNullException(nameof(statusRepository));
            }
            if (userManager == null)
            {
                throw new System.ArgumentNullException(nameof(userManager));
            }
            if (mediaRepository == null)
            {
                throw new System.ArgumentNullException(nameof(mediaRepository));
            }
            if (loggingManager == null)
            {
                throw new System.ArgumentNullException(nameof(loggingManager));
            }
            this.logger = logger;
            this.personRepository = personRepository;
            this.groupRepository = groupRepository;
            this.statusRepository = statusRepository;
            this.userManager = userManager;
            this.mediaRepository = mediaRepository;
            this.definitionRepository = definitionRepository;
            this.lockingplanManager = lockingplanManager;
            this.loggingManager = loggingManager;
            // When true, people from all lockingplans are visible and new people get no
            // lockingplan. When false, both queries and new people are tied to the current
            // lockingplan.
            showAllPersons = this.userManager.CanExecute(1016);

            // The manipulators are created last, so every field is already set when they receive
            // this manager.
            PersonManipulator = new PersonManipulator(this);
            GroupManipulator = new PersonGroupManipulator(this);
            PersonStatusManipulator = new PersonStatusManipulator(this);
        }

        public IEntityManipulator<Person, int> PersonManipulator { get; private set; }

        public IEntityManipulator<PersonGroup, int> GroupManipulator { get; private set; }

        public IEntityManipulator<PersonStatus, int> PersonStatusManipulator { get; private set; }

        public ValidationResult<Person> CanDeletePerson(Person person)
        {
            return personRepository.CanDelete(person);
        }

        /// <summary>
        /// Delete a people and detach all medias.
        /// </summary>
        /// <param name="personId"></param>
        public void DeletePerson(int personId)
        {
            // The person is deleted first. Any medium that still names this person as its previous
            // owner then gets OldPersonId cleared and is handed back to the media repository one
            // by one.
            personRepository.Delete(personId);

            // detach personlike from medias
            foreach (Medium medium in mediaRepository.All.Where(m => m.OldPersonId == personId))
            {
                medium.OldPersonId = null;
                mediaRepository.InsertOrUpdate(medium);
            }
        }

        public void RevertChanges(object entity)
        {
            personRepository.RevertChanges(entity);
        }

        /// <summary>
        /// liefert alle Personen.
        /// Alle, die nicht zum aktuellem Schließplan gehören, werden augeschlossen.
        /// </summary>
        /// <param name="asNoTracking"></param>
        /// <returns></returns>
        public IEnumerable<Person> GetAllPeople(bool asNoTracking = false)
        {
            // ToList runs the query here, so the lockingplan filter uses the current lockingplan
            // id at call time and not at enumeration time.
            return QueryAllPeople(asNoTracking).ToList();
        }

        /// <summary>
        /// liefert alle Personen.
        /// Alle, die nicht zum aktuellem Schließplan gehören, werden augeschlossen.
        /// Navigationen sind bereits geladen.
        /// </summary>
        /// <param name="asNoTracking"></param>
        /// <returns></returns>
        public IEnumerable<Person> GetAllPeopleWithDetails(bool asNoTracking = false)
        {
            // Eager-loads status, group, assigned media and lockingplans in the same query, so
            // callers can read these navigations without further loads.
            return QueryAllPeople(asNoTracking, p => p.Status, p => p.Group, p => p.AssignedMedia, p => p.LockingPlans).ToList();
        }

        /// <summary>
        /// Pass refresh = true after statuses have changed; otherwise the first loaded dictionary
        /// is returned again.
        /// </summary>
        public IDictionary<int, string> GetStatusIdsAndNames(bool refresh = false)
        {
            if (refresh)
            {
                preloadedStatuses = null;
            }
            // The assignment inside the null-coalescing expression fills the cache and returns it
            // in one step. For example, a first call loads from the repository, and a second call
            // with refresh = false returns the same instance without a query.
            return preloadedStatuses ?? (preloadedStatuses = statusRepository.GetIdsAndNamesDictionary());
        }

        /// <summary>
        /// Id contains -1, if nothing is assigned
        /// </summary>
        /// <param name="refresh"></param>
        /// <returns></returns>
        public IDictionary<int, string> GetGroupsIdsAndNames(bool refresh = false)
        {
            if (refresh)
            {
                preloadedGroups = null;
            }
            // Same lazy caching as the status dictionary, but backed by the group repository.
            return preloadedGroups ?? (preloadedGroups = groupRepository.GetIdsAndNamesDictionary());
        }

        public bool HasPersonAssigned(int personGroupId)
        {
            return groupRepository.HasPersonAssigned(personGroupId);
        }

        public Person CreateNewPerson()
        {
            Person person = personRepository.CreateNew();
            // A user who cannot see all persons would never find a new person through
            // QueryAllPeople unless that person belongs to the current lockingplan, so the plan is
            // attached at creation.
            if (!showAllPersons)
            {
                person.LockingPlans = new List<Lockingplan> { lockingplanManager.GetCurrentLockingplanDetails() };
            }
            return person;
        }

        public Person GetPersonWithDetails(int personId)
        {
            // Returns null when no person has this id.
            return personRepository.AllWithDetails().FirstOrDefault(p => p.Id == personId);
        }

        public System.Tuple<string, string> GetMediumOwnerAndGroupName(int personId)
        {
            // The projection reads only the two name columns and the group name. A person without
            // a group yields a null PG instead of an error inside the query.
            var owner = personRepository.All
                .Where(person => person.Id == personId)
                .Select(person => new { FN = person.FirstName, LN = person.LastName, PG = person.Group.Name })
                .FirstOrDefault();
            if (owner != null)
            {
                // Blank name parts are skipped. For example, first name "Max" with an empty last
                // name gives "Max " with a trailing space, and both blank give an empty string.
                var ownerName = (string.IsNullOrWhiteSpace(owner.FN) ? string.Empty : owner.FN + " ")
                    + (string.IsNullOrWhiteSpace(owner.LN) ? string.Empty : owner.LN);
                return new System.Tuple<string, string>(ownerName, owner.PG ?? string.Empty);
            }
            // Null means no person with this id exists, which is not the same as an owner with
            // empty names.
            return null;
        }

        public void InsertOrUpdatePerson(Person person)
        {
            personRepository.InsertOrUpdate(person);
        }

        public ValidationResult<Person> ValidatePerson(Person person)
        {
            return personRepository.Validate(person);
        }

        public ValidationResult<Person> ValidatePersonProperty(Person person, Expression<System.Func<Person, object>> propertyDescriptor)
        {
            return personRepository.ValidateProperty(person, propertyDescriptor);
        }

        public void LoadPhotoForPerson(Person person)
        {
            // Only a stored person (Id > 0) that has no photo yet triggers a load, so new people
            // cause no query.
            if (person.Id > 0 && person.Photo == null)
            {
                var photo = personRepository.GetPhoto(person.Id);
                // An existing photo is never replaced, and a null result from the repository
                // leaves Photo unset.
                if (person.Photo == null && photo != null)
                {
                    person.Photo = photo;
                }
            }
        }

        public PersonGroup CreateNewPersonGroup()
        {
            return groupRepository.CreateNew();
        }

        public PersonGroup GetPersonGroup(int personGroupId)
        {
            // Returns null when the id is unknown. The group is loaded without its details, unlike
            // GetPersonGroupWithDetails.
            return groupRepository.All.FirstOrDefault(pg => pg.Id == personGroupId);
        }

        public PersonGroup GetPersonGroupWithDetails(int personGroupId)
        {
            return groupRepository.GetAllWithDetails().FirstOrDefault(pg => pg.Id == personGroupId);
        }

        public void DeletePersonGroup(int personGroupId)
        {
            groupRepository.Delete(personGroupId);
        }

        public void InsertOrUpdatePersonGroup(PersonGroup personGroup)
        {
            groupRepository.InsertOrUpdate(personGroup);
        }

        public ValidationResult<PersonGroup> ValidatePersonGroupProperty(PersonGroup entity, Expression<System.Func<PersonGroup, object>> propertyDescriptor)
        {
            return groupRepository.ValidateProperty(entity, propertyDescriptor);
        }

        public ValidationResult<PersonGroup> ValidatePersonGroup(PersonGroup entity)
        {
            return groupRepository.Validate(entity);
        }

        public IEnumerable<PersonGroup> GetAllGroups(bool asNoTracking = false)
        {
            return groupRepository.All.ToList();
        }

        /// <summary>
        /// Liefert alle zugeordneten Medien der Schließplananlage.
        /// </summary>
        /// <param name="personId"></param>
        /// <param name="asNoTracking"></param>
        /// <returns></returns>
        public IEnumerable<Medium> GetMediaInCurrentLockingPlanForPerson(int? personId, bool asNoTracking = false)
        {
            // The current lockingplan id is read at call time. AsNoTracking is applied before
            // ToList, so the returned media are not tracked for change detection when it is
            // requested.
            var query = mediaRepository.GetAllForLockingPlanAndPersonWithDetails(userManager.GetCurrentLockingplanId(), personId);
            if (asNoTracking) { query = query.AsNoTracking(); }

            return query.ToList();
        }

        /// <summary>
        /// Liefert alle zugeordneten Medien der Schließplananlage mit Details.
        /// </summary>
        /// <param name="personId"></param>
        /// <returns></returns>
        public IEnumerable<Medium> GetMediaWithDetailsInCurrentLockingPlanForPerson(int? personId)
        {
            // Same query as GetMediaInCurrentLockingPlanForPerson, but always tracked.
            return mediaRepository.GetAllForLockingPlanAndPersonWithDetails(userManager.GetCurrentLockingplanId(), personId).ToList();
        }

        public IEnumerable<Person> GetPeopleForPersonGroup(int? personGroupId, bool asNoTracking = false)
        {
            var query = personRepository.All;
            // A null personGroupId selects people without any group instead of all people.
            if (personGroupId.HasValue)
            {
                query = query.Where(p => p.GroupId == personGroupId);
            }
            else
            {
                query = query.Where(p => p.GroupId == null);
            }

            // The tracking choice is applied after the group filter and before the query runs in
            // ToList.
            if (asNoTracking) { query = query.AsNoTracking(); }

            return query.ToList();
        }

        /// <summary>
        /// Only changes the in-memory media entities and writes log lines; nothing is saved here.
        /// The assignment loop runs before the unassignment loop, so a medium in both lists ends up
        /// unassigned with status 2.
        /// </summary>
        public void ResolveMediaAssignment(Person person, IEnumerable<Medium> assignedMedia, IEnumerable<Medium> unassignedMedia)
        {
            // Assign medias
            foreach (var medium in assignedMedia.Where(m => m.PersonId != person.Id || m.PersonId == null))
            {
                // Remember the driveway, if it comes from the driveway.
                if (medium.MediumManagementStatusId == 2 || medium.MediumManagementStatusId == 6)
                {
                    // The depot location is moved into the Old fields before clearing, so the
                    // previous place and depot id stay known after the medium leaves the depot.
                    medium.OldDepotPlace = medium.DepotPlace;
                    medium.OldDepotId = medium.DepotId;

                    medium.DepotPlace = null;
                    medium.DepotId = null;
                }
                // Store old owner id
                medium.OldPersonId = medium.PersonId;

                // Media already owned by this person are filtered out above, so their OldPersonId
                // and status stay unchanged. For any other medium, OldPersonId keeps the previous
                // owner, or null if it had none.
                medium.PersonId = person.Id;
                medium.Person = person;
                medium.MediumManagementStatusId = 3;
                logger.Info("Assigning medium: #{0} to person #{1}", medium.Id, person.Id);
            }

            // Unassign unassigned medias
            foreach (var medium in unassignedMedia.Where(unassignedMedium => unassignedMedium.PersonId != null))
            {
                // Store old owner id
                medium.OldPersonId = medium.PersonId;

                // Only media that still have an owner reach this point, so OldPersonId always
                // receives a non-null value here.
                medium.PersonId = null;
                medium.Person = null;
                medium.MediumManagementStatusId = 2;
                logger.Info("Unassigning medium: #{0} from person #{1}", medium.Id, person.Id);
            }
        }

        public void ReloadPerson(int personId)
        {
            // The entity is looked up by id first because Reload works on the entity instance, not
            // on an id.
            var person = personRepository.Find(personId);
            personRepository.Reload(person);
        }

        public ICollection<MediaInfo> LoadReportDataSource(int personId)
        {
            return mediaRepository.LoadReportDataSource(personId);
        }

        public ValidationResult<PersonGroup> CanDeletePersonGroup(PersonGroup group)
        {
            return groupRepository.CanDelete(group);
        }

        public PersonStatus CreateNewPersonStatus()
        {
            return statusRepository.CreateNew();
        }

        public void DeletePersonStatus(int personStatusId)
        {
            statusRepository.Delete(personStatusId);
        }

        public void InsertOrUpdatePersonStatus(PersonStatus personStatus)
        {
            statusRepository.InsertOrUpdate(personStatus);
        }

        public ValidationResult<PersonStatus> ValidatePersonStatusProperty(PersonStatus entity, Expression<System.Func<PersonStatus, object>> propertyDescriptor)
        {
            return statusRepository.ValidateProperty(entity, propertyDescriptor);
        }

        public ValidationResult<PersonStatus> ValidatePersonStatus(PersonStatus entity)
        {
            return statusRepository.Validate(entity);
        }

        public IEnumerable<PersonStatus> GetAllPersonStatus(bool asNoTracking = false)
        {
            // PeopleWithStatus is included so that PersonContainsStatus gives correct results for
            // the returned statuses.
            return statusRepository.All.Include(p => p.PeopleWithStatus).ToList();
        }

        public IEnumerable<PersonStatus> GetAllPersonStatusOfAllLockingPlans()
        {
            // Unlike GetAllPersonStatus, PeopleWithStatus is not included here, so
            // PersonContainsStatus may see it as null for these items.
            return statusRepository.All.ToList();
        }

        public ValidationResult<PersonStatus> CanDeletePersonStatus(PersonStatus personStatus)
        {
            return statusRepository.CanDelete(personStatus);
        }

        public string LoadReportDefiniton(int reportNameId)
        {
            return definitionRepository.LoadReportDefiniton(reportNameId);
        }

        public void SaveReportDefinition(int reportNameId, string layoutXml)
        {
            definitionRepository.SaveReportDefinition(reportNameId, layoutXml);
        }

        public bool PersonContainsStatus(PersonStatus personStatus)
        {
            // Relies on PeopleWithStatus having been loaded. A null or empty collection both count
            // as no people with this status.
            return personStatus.PeopleWithStatus != null && personStatus.PeopleWithStatus.Count > 0;
        }

        /// <summary>
        /// Log Person Status Change
        /// </summary>
        /// <param name="entity"></param>
        public void EndEdit(Person entity)
        {
            // Writes a management log entry when a person is new (there is no original values
            // entity) or its status changed. The status names come from the cached dictionary. The
            // cache is reloaded once when a status id is missing from it.
            Person original = personRepository.GetOriginalEntity(entity);
            if (original == null || entity.StatusId != original.StatusId)
            {
                var statusNames = GetStatusIdsAndNames();
                if ((entity.StatusId != null && !statusNames.ContainsKey((int)entity.StatusId))
                    || (original != null && original.StatusId != null && !statusNames.ContainsKey((int)original.StatusId)))
                {
                    statusNames = GetStatusIdsAndNames(true);
                }

                // Example: original status 1 and new status 2 yield both names from the cache. A
                // new person yields oldstatus null, and a cleared status yields newstatus null. If
                // an id is still missing after the refresh, the dictionary indexer throws.
                var oldstatus = original != null ? (original.StatusId != null ?
                    statusNames[(int)original.StatusId] : null) : null;
                var newstatus = entity.StatusId != null ? statusNames[(int)entity.StatusId] : null;

                // Arguments are passed in the order first name, last name, old status name, new
                // status name. Null status names are formatted as empty text.
                loggingManager.CreateNewManagementLog(string.Format(ManagementLogMessage.PersonStatusChange, entity.FirstName, entity.LastName, oldstatus, newstatus));
            }
        }
        
        /// <summary>
        /// Liefert alle Personen, die einer bestimmten Schließplananlage zugeordnet sind.
        /// Include all reference objects.
        /// </summary>
        /// <param name="lockingPlanId"></param>
        /// <returns></returns>
        public IEnumerable<Person> GetAllPeopleFromLockingPlan(int lockingPlanId)
        {
            // The result is a deferred query, not a list, so it runs each time it is enumerated.
            // Unlike QueryAllPeople, it ignores showAllPersons and always filters by the given
            // plan id.
            return personRepository.AllIncluding(p => p.Status, p => p.Group, p => p.AssignedMedia, p => p.LockingPlans).Where(p => p.LockingPlans.Any(lp => lp.Id == lockingPlanId));
        }

        /// <summary>
        /// All with details and lockingplan assignment
        /// </summary>
        /// <param name="asNoTracking"></param>
        /// <returns></returns>
        private IQueryable<Person> QueryAllPeople(bool asNoTracking, params Expression<System.Func<Person, object>>[] includeProperties)
        {
            // An empty includeProperties array loads people without navigations, which is how
            // GetAllPeople uses it.
            var query = personRepository.AllIncluding(includeProperties);
            if (!showAllPersons)
            {
                // The id is copied into a local so the query captures a plain value. The plan is
                // read when the query is built, not when it runs.
                int lockingPlanId = userManager.GetCurrentLockingplanId();
                query = query.Where(p => p.LockingPlans.Any(lp => lp.Id == lockingPlanId));
            }
            if (asNoTracking)
            {
                query = query.AsNoTracking();
            }
            return query;
        }
    }
}
