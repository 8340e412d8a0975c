namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    /// <summary>
    /// Message members are keyed by property name, which IDataErrorInfo reports back to bindings.
    /// </summary>
    public interface IExtendedValidatingViewModel : IValidatingViewModel
    {
        /// <summary>Sets specified validation message for a property.</summary>
        /// <param name="property">Property name.</param>
        /// <param name="message">Validation message.</param>
        /// <remarks>It is private and it should not be used publicly. Use AppendValidationMessage.</remarks>
        void SetValidationMessage(string property, string message);

        /// <summary>Adds validation message for a property.</summary>
        /// <param name="property">Property name.</param>
        /// <param name="message">Validation message.</param>
        void AppendValidationMessage(string property, string message);

        /// <summary>Deletes all validation messages related to property.</summary>
        /// <param name="property">Property name.</param>
        void DeleteValidationMessages(string property);
    }
}
