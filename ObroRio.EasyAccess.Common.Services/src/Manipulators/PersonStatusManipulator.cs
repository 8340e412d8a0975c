/*
 * Connects an IPeopleManager to the generic manipulator and validator contracts for PersonStatus.
 * Each member makes one call to the people manager, which also backs the person and person group
 * adapters.
 */
using System;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.People;

namespace ObroRio.EasyAccess.Common.Services.Manipulators
{
    public class PersonStatusManipulator : IEntityManipulator<PersonStatus, int>,
                                           IEntityValidator<PersonStatus, int>
    {
        private readonly IPeopleManager manager;

        public PersonStatusManipulator(IPeopleManager manager)
        {
            this.manager = manager;
        }

        public PersonStatus CreateNew()
        {
            return manager.CreateNewPersonStatus();
        }

        public void InsertOrUpdate(PersonStatus personStatus)
        {
            manager.InsertOrUpdatePersonStatus(personStatus);
        }

        /// <summary>
        /// The property is chosen by a lambda expression tree, so the member name is checked by the
        /// compiler. The manager then validates that one property.
        /// </summary>
        public ValidationResult<PersonStatus> ValidateProperty(PersonStatus entity,
                                                               Expression<Func<PersonStatus, object>>
                                                                   propertyDescriptor)
        {
            return manager.ValidatePersonStatusProperty(entity, propertyDescriptor);
        }

        public ValidationResult<PersonStatus> Validate(PersonStatus entity)
        {
            return manager.ValidatePersonStatus(entity);
        }

        /// <summary>
        /// The untyped object goes to the manager's general revert method without a cast, so the
        /// manager decides what it accepts.
        /// </summary>
        public void RevertChanges(object untypedEntity)
        {
            manager.RevertChanges(untypedEntity);
        }
    }
}
