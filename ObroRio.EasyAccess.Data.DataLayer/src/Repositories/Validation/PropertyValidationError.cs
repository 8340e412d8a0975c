/*
 * Pairs an error message with the name of the property it concerns; both values are fixed at
 * construction.
 */
namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation
{
    public class PropertyValidationError
    {
        public string PropertyName { get; private set; }
        public string ErrorMessage { get; private set;}

        public PropertyValidationError(string propertyName, string errorMessage)
        {
            PropertyName = propertyName;
            ErrorMessage = errorMessage;
        }
    }
}
