/*
 * Holds the validated entity together with its property-level and entity-level error lists. Both
 * lists start empty in the constructor, so IsValid stays true until a check adds an error. Callers
 * append to the lists rather than replacing them.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation
{
    public class ValidationResult<T>
    {
        /// <summary>
        /// The entity which has been validated.
        /// </summary>
        public T Entity { get; private set; }

        /// <returns>Returns true if the validation was successful. False otherwise.</returns>
        public bool IsValid => PropertyValidationErrors.Count == 0 &&
                                EntityValidationErrors.Count == 0;

        public ICollection<PropertyValidationError> PropertyValidationErrors { get; private set; }
        public ICollection<string> EntityValidationErrors { get; private set; }

        public ValidationResult(T entity)
        {
            Entity = entity;
            PropertyValidationErrors = new Collection<PropertyValidationError>();
            EntityValidationErrors = new Collection<string>();
        }
    }
}
