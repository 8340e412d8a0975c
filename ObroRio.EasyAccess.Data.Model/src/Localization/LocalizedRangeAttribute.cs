namespace ObroRio.EasyAccess.Data.Model.Localization
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.Globalization;
    using ObroRio.EasyAccess.Common.Localization.Utils;

    /// <summary>
    /// Represents a range validator attribute with localized error message.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter, AllowMultiple = false)]
    public sealed class LocalizedRangeAttribute : RangeAttribute, ILocalizedPropertyAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LocalizedRangeAttribute" /> class.
        /// </summary>
        /// <param name="minimum">The minimum.</param>
        /// <param name="maximum">The maximum.</param>
        public LocalizedRangeAttribute(int minimum, int maximum) : base(minimum, maximum)
        {
            // Uses the RangeMessage resource from ValidationMessages. It is formatted with {0} as
            // the localized property name, {1} as Minimum and {2} as Maximum.
            this.ErrorMessageResourceName = "RangeMessage";
            // This must name a resource class that contains the key above, or building the message
            // fails.
            this.ErrorMessageResourceType = typeof(ObroRio.EasyAccess.Common.Localization.Model.Common.ValidationMessages);
        }

        /// <summary>
        /// Gets or sets the type of the <see cref="ILocalizedPropertyAttribute.PropertyNameResourceType"/>.
        /// </summary>
        public Type PropertyNameResourceType { get; set; }

        /// <summary>
        /// Returns string that is error message when validation fails.
        /// If there is not set any string for error message in argument name is printed instead.
        /// </summary>
        /// <param name="name">The name that is printed out instead of not set error message.</param>
        /// <returns>Validation error message.</returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Range propper is reveresed. It has maximum value smaller than minimum.
        /// </exception>
        public override string FormatErrorMessage(string name)
        {
            // The base call runs RangeAttribute's own checks on the range setup. Its returned text
            // is discarded because the message is rebuilt below with the localized name.
            base.FormatErrorMessage(name);

            // When PropertyNameResourceType is set, the raw property name is looked up as a
            // resource key.
            string formattedPropertyName = LocalizationHelper.LocalizePropertyName(name, this.PropertyNameResourceType);

            // For example, a property localized as "Count" with a range of 1 to 6 formats as
            // RangeMessage with "Count", 1 and 6.
            return string.Format(CultureInfo.CurrentCulture, this.ErrorMessageString, formattedPropertyName, this.Minimum, this.Maximum);
        }
    }
}
