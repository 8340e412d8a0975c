namespace ObroRio.EasyAccess.Data.Model.Localization
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using ObroRio.EasyAccess.Common.Localization.Utils;

    /// <summary>
    /// Represents a max length validator attribute with localized error message.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter, AllowMultiple = false)]
    public sealed class LocalizedMaxLengthAttribute : MaxLengthAttribute, ILocalizedPropertyAttribute
    {
        /// <summary>
        /// Gets or sets the type of the <see cref="ILocalizedPropertyAttribute.PropertyNameResourceType" />.
        /// </summary>
        public Type PropertyNameResourceType { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LocalizedMaxLengthAttribute"/> class.
        /// </summary>
        /// <param name="length">The maximum length.</param>
        public LocalizedMaxLengthAttribute(int length)
            : base(length)
        {
            // Uses the MaxLengthMessage resource. The base MaxLengthAttribute fills {0} with the
            // name and {1} with Length, for example 30 for ArticleNumber.
            this.ErrorMessageResourceName = "MaxLengthMessage";
            this.ErrorMessageResourceType = typeof(ObroRio.EasyAccess.Common.Localization.Model.Common.ValidationMessages);
        }

        /// <summary>
        /// Returns string that is error message when validation fails.
        /// If there is not set any string for error message in argument name is printed instead.
        /// </summary>
        /// <param name="name">The name that is printed out instead of not set error message.</param>
        /// <returns>Validation error message.</returns>
        public override string FormatErrorMessage(string name)
        {
            // Only the name is localized. The length value and the formatting itself still come
            // from the base attribute.
            return base.FormatErrorMessage(LocalizationHelper.LocalizePropertyName(name, this.PropertyNameResourceType));
        }
    }
}
