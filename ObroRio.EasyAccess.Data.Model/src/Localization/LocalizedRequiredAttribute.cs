using System;
using System.ComponentModel.DataAnnotations;
using ObroRio.EasyAccess.Common.Localization.Utils;
using ValidationMessages = ObroRio.EasyAccess.Common.Localization.Model.Common.ValidationMessages;

namespace ObroRio.EasyAccess.Data.Model.Localization
{
    /// <summary>
    /// Represents a required attribute which serves for property marking as Required property whici can not
    /// be null or empty. This one provides better error message because inserts _PropertyName_ within the error message.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter, AllowMultiple = false)]
    public sealed class LocalizedRequiredAttribute : RequiredAttribute, ILocalizedPropertyAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LocalizedRequiredAttribute"/> class.
        /// </summary>
        public LocalizedRequiredAttribute()
        {
            // Uses the RequiredMessage resource. RequiredAttribute fails on null and, because
            // AllowEmptyStrings is false by default, also on empty or whitespace-only strings.
            this.ErrorMessageResourceName = "RequiredMessage";
            this.ErrorMessageResourceType = typeof(ValidationMessages);
        }

        /// <summary>
        /// Gets or sets the type of the <see cref="ILocalizedPropertyAttribute.PropertyNameResourceType" />.
        /// </summary>
        public Type PropertyNameResourceType { get; set; }

        /// <summary>
        /// Returns string that is error message when validation fails.
        /// If there is not set any string for error message in argument name is printed instead.
        /// </summary>
        /// <param name="name">The name that is printed out instead of not set error message.</param>
        /// <returns>Validation error message.</returns>
        public override string FormatErrorMessage(string name)
        {
            // The property name is localized before the base attribute formats it into {0}, so the
            // message shows the translated label instead of the code name.
            return base.FormatErrorMessage(LocalizationHelper.LocalizePropertyName(name, this.PropertyNameResourceType));
        }
    }
}
