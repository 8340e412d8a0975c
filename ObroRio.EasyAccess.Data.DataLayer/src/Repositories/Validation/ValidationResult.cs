using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation
{
    /// <summary>
    /// Has only error messages (not the actual entity).
    /// </summary>
    public class ValidationResult
    {
        /// <returns>Returns true if the validation was successful. False otherwise.</returns>
        public bool IsValid => PropertyValidationErrors.Count == 0 &&
                                EntityValidationErrors.Count == 0;

        public ICollection<PropertyValidationError> PropertyValidationErrors { get; private set; }
        public ICollection<string> EntityValidationErrors { get; private set; }

        /// <summary>
        /// Default ctor
        /// </summary>
        public ValidationResult()
        {
            // Lists start empty and are never replaced, only added to.
            PropertyValidationErrors = new Collection<PropertyValidationError>();
            EntityValidationErrors = new Collection<string>();
        }
    }
}
