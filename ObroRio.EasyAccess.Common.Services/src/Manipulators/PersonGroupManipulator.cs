/*
 * Connects an IPeopleManager to the generic manipulator and validator contracts for PersonGroup.
 * Each member makes one call to the people manager. That same manager type also serves the person
 * and person status adapters.
 */
using System;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.People;

namespace ObroRio.EasyAccess.Common.Services.Manipulators
{
    public class PersonGroupManipulator : IEntityManipulator<PersonGroup, int>,
                                          IEntityValidator<PersonGroup, int>
    {
        private readonly IPeopleManager manager;

        public PersonGroupManipulator(IPeopleManager manager)
        {
            this.manager = manager;
        }

        public PersonGroup CreateNew()
        {
            return manager.CreateNewPersonGroup();
        }

        public void InsertOrUpdate(PersonGroup personGroup)
        {
            manager.InsertOrUpdatePersonGroup(personGroup);
        }

        public ValidationResult<PersonGroup> ValidateProperty(PersonGroup entity,
                                                              Expression<Func<PersonGroup, object>> propertyDescriptor)
        {
            return manager.ValidatePersonGroupProperty(entity, propertyDescriptor);
        }

        public ValidationResult<PersonGroup> Validate(PersonGroup entity)
        {
            return manager.ValidatePersonGroup(entity);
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
