using System.ComponentModel;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    /// <summary>Interface of validating view model.&#160;
    /// Snippet Example:
    /// <list type="bullet"><item><c>IsLegalAgeId = true</c> if legal age is valid within the given domain</item><item><c>IsLegalAgeCountry = true</c> if legal age is
    /// according to a country definition</item>
    /// <item>The <c>IsLegalAge = IsLegalAgeId &amp;&amp; IsLegalAgeCountry</c></item></list>
    /// It should be implemented by ALL model that produces errors.&#160; Each error should be reflected in one single Boolean property of the model.
    /// </summary>
    public interface IValidatingViewModel : IDataErrorInfo
    {
        /// <summary>
        /// Runs validation and returns the result, which matches IsValid afterwards.
        /// </summary>
        bool Validate();
        /// <summary>Gets <c>true</c> if none of the validation flags is <c>false</c>; otherwise <c>false</c>.</summary>
        bool IsValid { get; }
    }
}
