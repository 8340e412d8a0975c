namespace ObroRio.EasyAccess.Data.Model.Licensing
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using Localization;

    /// <summary>
    /// Represents a particular application license.
    /// </summary>
    public class License : EntityBase
    {
        /// <summary>
        /// Gets or sets the license key.
        /// </summary>
        [LocalizedMaxLength(250, PropertyNameResourceType = typeof(ObroRio.EasyAccess.Common.Localization.Model.License.PropertyNames))]
        [LocalizedRequired(PropertyNameResourceType = typeof(ObroRio.EasyAccess.Common.Localization.Model.License.PropertyNames))]
        public string LicenseKey { get; set; }

        /// <summary>
        /// Gets or sets the client identifier.
        /// </summary>
        [Required]
        public Guid ClientId { get; set; }

        /// <summary>
        /// Gets or sets the name of the client.
        /// </summary>
        [Required]
        public string ClientName { get; set; }

        /// <summary>
        /// Gets or sets the mac address of the server.
        /// </summary>
        public string MacAddress { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this license is for multiuser environment.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this license is for multiuser environment; otherwise, <c>false</c>.
        /// </value>
        [Required]
        public bool IsMultiUser { get; set; }
    }
}
