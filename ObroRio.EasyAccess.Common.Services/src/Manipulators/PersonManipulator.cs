/*
 * Connects an IPeopleManager to the generic manipulator and validator contracts for Person.
 * Creating, validating, saving and reverting each make one call to the manager, and results and
 * exceptions come back unchanged.
 */
using System;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.People;

namespace ObroRio.EasyAccess.Common.Services.Manipulators
{
    public class PersonManipulator : IEntityManipulator<Person, int>,
                                     IEntityValidator<Person, int>
    {
        private readonly IPeopleManager manager;

        public PersonManipulator(IPeopleManager manager)
        {
            this.manager = manager;
        }

        public Person CreateNew()
        {
            return manager.CreateNewPerson();
        }

        public void InsertOrUpdate(Person person)
        {
            manager.InsertOrUpdatePerson(person);
        }

        public ValidationResult<Person> ValidateProperty(Person entity,
                                                         Expression<Func<Person, object>> propertyDescriptor)
        {
            return manager.ValidatePersonProperty(entity, propertyDescriptor);
        }

        public ValidationResult<Person> Validate(Person entity)
        {
            return manager.ValidatePerson(entity);
        }

        /// <summary>
        /// The untyped object goes to the people manager's general revert method without a cast or
        /// a type check.
        /// </summary>
        public void RevertChanges(object untypedEntity)
        {
            manager.RevertChanges(untypedEntity);
        }
    }
}
