using System;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.People;
using ObroRio.EasyAccess.Data.Model.Media;
using System.Collections.Generic;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Common.Core.Reports;

namespace ObroRio.EasyAccess.Common.Services
{
    /// <summary>
    /// Defines the people manager operations
    /// </summary>
    public interface IPeopleManager
    {
        /// <summary>
        /// Gets the manipulator for <see cref="Person" />
        /// </summary>
        IEntityManipulator<Person, int> PersonManipulator { get; }

        /// <summary>
        /// Gets the manipulator for <see cref="PersonGroup" />
        /// </summary>
        IEntityManipulator<PersonGroup, int> GroupManipulator { get; }

        /// <summary>
        /// Gets the manipulator for <see cref="PersonStatus" />
        /// </summary>
        IEntityManipulator<PersonStatus, int> PersonStatusManipulator { get; }

        /// <summary>
        /// Checks whether a person can be deleted
        /// </summary>
        /// <param name="person">the Person to check</param>
        /// <returns>a ValidationResult with reason</returns>
        ValidationResult<Person> CanDeletePerson(Person person);

        /// <summary>
        /// Checks whether a person group can be deleted
        /// </summary>
        /// <param name="group">the PersonGroup to check</param>
        /// <returns>a ValidationResult with reason</returns>
        ValidationResult<PersonGroup> CanDeletePersonGroup(PersonGroup group);

        /// <summary>
        /// Deletes the person using the speciified person id.
        /// </summary>
        /// <param name="personId">the person to delete</param>
        void DeletePerson(int personId);

        /// <summary>
        /// Revert changes performed on the object and releases its changetracking data.
        /// </summary>
        /// <param name="entity">The entity to revert.</param>
        void RevertChanges(object entity);

        /// <summary>
        /// returns all persons
        /// </summary>
        /// <returns>a set of Person entities</returns>
        IEnumerable<Person> GetAllPeople(bool asNoTracking = false);

        /// <summary>
        /// Gets all people with details for reports.
        /// </summary>
        /// <param name="asNoTracking">
        /// Indicates whether the entities should be loaded as NoTracking.
        /// </param>
        /// <returns>
        /// A set of <see cref="Person"/> instances
        /// </returns>
        IEnumerable<Person> GetAllPeopleWithDetails(bool asNoTracking = false);

        /// <summary>
        /// Gets the status ids and names.
        /// </summary>
        /// <param name="refresh">Determines whether the repository should be refreshed before data is loaded.</param>
        /// <returns>
        /// Set of key-value pairs relating name and ids 
        /// </returns>
        IDictionary<int, string> GetStatusIdsAndNames(bool refresh = false);

        /// <summary>
        /// Gets the group ids and names.
        /// </summary>
        /// <param name="refresh">Determines whether the repository should be refreshed before data is loaded.</param>
        /// <returns>
        /// Set of key-value pairs relating name and ids 
        /// </returns>
        IDictionary<int, string> GetGroupsIdsAndNames(bool refresh = false);

        /// <summary>
        /// returns whether there exists at least one 
        /// </summary>
        /// <param name="personGroupId">
        /// The person group id to check for an existing relationship to a Person
        /// </param>
        /// <returns>
        /// Flag indicating whether a relationship exists
        /// </returns>
        bool HasPersonAssigned(int personGroupId);

        /// <summary>
        /// Creates a new person instance
        /// </summary>
        /// <returns>
        /// The new person instance
        /// </returns>
        Person CreateNewPerson();

        /// <summary>
        /// Returns a person by its id, eager loading the related details groups and status.
        /// </summary>
        /// <param name="personId">the person id to fetch</param>
        /// <returns>
        /// The person entity
        /// </returns>
        Person GetPersonWithDetails(int personId);

        /// <summary>
        /// Gets the person's group and group is assigned to medium.
        /// </summary>
        /// <param name="personId">
        /// The person id.
        /// </param>
        /// <returns>
        /// The <see cref="string"/> of full name person and group name medium mapping
        /// </returns>
        Tuple<string, string> GetMediumOwnerAndGroupName(int personId);

        /// <summary>
        /// Inserts or updates the person instance
        /// </summary>
        /// <param name="person">The person instance to update</param>
        void InsertOrUpdatePerson(Person person);

        /// <summary>
        /// Validates a <see cref="Person" /> against the data annotations in the model and runs additional business logic checks.
        /// </summary>
        /// <param name="person">The entityto validate</param>
        /// <returns>
        /// The validation result
        /// </returns>
        ValidationResult<Person> ValidatePerson(Person person);

        /// <summary>
        /// Validates a property of a person against the data annotations in the model
        /// </summary>
        /// <param name="person">The person entity containing the property</param>
        /// <param name="propertyDescriptor">A expression denoting the property on the person that should be validated</param>
        /// <returns>
        /// The validation result
        /// </returns>
        ValidationResult<Person> ValidatePersonProperty(Person person,
            Expression<Func<Person, object>> propertyDescriptor);

        /// <summary>
        /// The load person photo.
        /// </summary>
        /// <param name="person">
        /// The person.
        /// </param>
        void LoadPhotoForPerson(Person person);

        /// <summary>
        /// Creates a new <see cref="PersonGroup" />
        /// </summary>
        /// <returns>
        /// The person group instance
        /// </returns>
        PersonGroup CreateNewPersonGroup();

        /// <summary>
        /// Gets a person group by a given identifier.
        /// </summary>
        /// <param name="personGroupId">The <see cref="PersonGroup" /> identifier.</param>
        /// <returns>
        /// A <see cref="PersonGroup" />
        /// </returns>
        PersonGroup GetPersonGroup(int personGroupId);

        /// <summary>
        /// Gets a person group by a given identifier.
        /// </summary>
        /// <param name="personGroupId">The <see cref="PersonGroup" /> identifier.</param>
        /// <returns>
        /// A <see cref="PersonGroup" />
        /// </returns>
        PersonGroup GetPersonGroupWithDetails(int personGroupId);

        /// <summary>
        /// Deletes the person group entity identified by the identifier.
        /// </summary>
        /// <param name="personGroupId">
        /// The <see cref="PersonGroup" /> identifier.
        /// </param>
        void DeletePersonGroup(int personGroupId);

        /// <summary>
        /// Inserts or updates the specified person group.
        /// </summary>
        /// <param name="personGroup">
        /// The person group.
        /// </param>
        void InsertOrUpdatePersonGroup(PersonGroup personGroup);

        /// <summary>
        /// Validates a property of a person group against the data annotations in the model
        /// </summary>
        /// <param name="entity">The person group entity containing the property</param>
        /// <param name="propertyDescriptor">
        /// A expression denoting the property on the person group that should be validated
        /// </param>
        /// <returns>
        /// The validation result
        /// </returns>
        ValidationResult<PersonGroup> ValidatePersonGroupProperty(PersonGroup entity,
            Expression<Func<PersonGroup, object>> propertyDescriptor);

        /// <summary>
        /// Validates the <see cref="PersonGroup" /> against the data annotations in the model
        /// </summary>
        /// <param name="entity">The entity.</param>
        ///  <returns>
        /// Returns the validation result
        /// </returns>
        ValidationResult<PersonGroup> ValidatePersonGroup(PersonGroup entity);

        /// <summary>
        /// Gets all PersonGroups.
        /// </summary>
        /// <returns>
        /// A list of <see cref="PersonGroup"/>
        /// </returns>
        IEnumerable<PersonGroup> GetAllGroups(bool asNoTracking = false);

        /// <summary>
        /// Gets all active media without Freepass media and media with electronic component mechanical medium groups in current lockingplan for person.
        /// </summary>
        /// <param name="personId">
        /// The id of the person.
        /// </param>
        /// <param name="asNoTracking">Determines whether the entities should be loaded NoTracking</param>
        /// <returns>
        /// A list of <see cref="Medium"/>
        /// </returns>
        IEnumerable<Medium> GetMediaInCurrentLockingPlanForPerson(int? personId, bool asNoTracking = false);


        IEnumerable<Medium> GetMediaWithDetailsInCurrentLockingPlanForPerson(int? personId);

        /// <summary>
        /// Gets all concerning persons for the group.
        /// </summary>
        /// <param name="personGroupId">The personGroup to get persons for.</param>
        /// <returns>A list of <see cref="Person"/></returns>
        IEnumerable<Person> GetPeopleForPersonGroup(int? personGroupId, bool asNoTracking = false);

        /// <summary>
        /// Resolves the media assignment of a person.
        /// </summary>
        /// <param name="person">The person.</param>
        /// <param name="assignedMedia">The assigned media.</param>
        /// <param name="unassignedMedia">The unassigned media.</param>
        void ResolveMediaAssignment(Person person, IEnumerable<Medium> assignedMedia,
            IEnumerable<Medium> unassignedMedia);

        /// <summary>
        /// Creates a new <see cref="PersonStatus"/> instance.
        /// </summary>
        /// <returns></returns>
        PersonStatus CreateNewPersonStatus();

        /// <summary>
        /// Inserts or updates the specified person status.
        /// </summary>
        /// <param name="personStatus">The person status.</param>
        void InsertOrUpdatePersonStatus(PersonStatus personStatus);

        /// <summary>
        /// Validates the specified person status property.
        /// </summary>
        /// <param name="personStatus">The person status.</param>
        /// <param name="propertyDescriptor">The property descriptor.</param>
        /// <returns></returns>
        ValidationResult<PersonStatus> ValidatePersonStatusProperty(PersonStatus personStatus,
            Expression<Func<PersonStatus, object>> propertyDescriptor);

        /// <summary>
        /// Validates the specified entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <returns></returns>
        ValidationResult<PersonStatus> ValidatePersonStatus(PersonStatus entity);

        /// <summary>
        /// Gets all person status.
        /// </summary>
        /// <returns>All person status</returns>
        IEnumerable<PersonStatus> GetAllPersonStatus(bool asNoTracking = false);

        /// <summary>
        /// Gets all person status from all lockingplans.
        /// </summary>
        /// <returns></returns>
        IEnumerable<PersonStatus> GetAllPersonStatusOfAllLockingPlans();

        /// <summary>
        /// Determines whether [can delete person status] [the specified person status].
        /// </summary>
        /// <param name="personStatus">The person status.</param>
        /// <returns></returns>
        ValidationResult<PersonStatus> CanDeletePersonStatus(PersonStatus personStatus);

        /// <summary>
        /// Deletes the person status using the speciified person status id.
        /// </summary>
        /// <param name="personStatusId">the person status id to delete</param>
        void DeletePersonStatus(int personStatusId);

        /// <summary>
        /// The reloads the person.
        /// </summary>
        /// <param name="personId">
        /// The person id.
        /// </param>
        void ReloadPerson(int personId);

        /// <summary>
        /// Loads all data for report generation for a person.
        /// </summary>
        /// <param name="personId">The id of the person to load.</param>
        /// <returns>A list of data.</returns>
        ICollection<MediaInfo> LoadReportDataSource(int personId);

        /// <summary>
        /// Loads the native layout for a report definition.
        /// </summary>
        /// <param name="reportNameId">The id of the report.</param>
        /// <returns>The native layout. Null if there is no configuration for the report.</returns>
        string LoadReportDefiniton(int reportNameId);

        /// <summary>
        /// Saves the report definition.
        /// </summary>
        /// <param name="reportNameId">The report name id.</param>
        /// <param name="layoutXml">The layout XML.</param>
        void SaveReportDefinition(int reportNameId, string layoutXml);

        /// <summary>
        /// Personses the status of the contains.
        /// </summary>
        /// <param name="personStatus">The person status.</param>
        /// <returns>True when there are persons with the person status, else false.</returns>
        bool PersonContainsStatus(PersonStatus personStatus);

        /// <summary>
        /// If the person is stale, change its state to unchanged.
        /// </summary>
        /// <param name="entity">The person entity</param>
        void EndEdit(Person entity);

        /// <summary>
        /// Gets all people including inactive by a specified lockingplan-id
        /// </summary>
        /// <param name="lockingPlanId">The id of the lockingplan the person and mediums have to be assigned to</param>
        /// <returns></returns>
        IEnumerable<Person> GetAllPeopleFromLockingPlan(int lockingPlanId);
    }
}
