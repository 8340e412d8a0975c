namespace ObroRio.EasyAccess.Common.Licensing
{
    /// <summary>
    /// Model class for licensee information from a deserialized Logico license.
    /// </summary>
    public class LicenseInfo : ILicenseInfo
    {
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>
        /// The id.
        /// </value>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the license key.
        /// </summary>
        /// <value>
        /// The license key.
        /// </value>
        public string LicenseKey { get; set; }

        /// <summary>
        /// Gets or sets the license number.
        /// </summary>
        /// <value>
        /// The license number.
        /// </value>
        public long LicenseNumber { get; set; }

        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        /// <value>
        /// The version.
        /// </value>
        public string Version { get; set; }

        /// <summary>
        /// Gets or sets the master code.
        /// </summary>
        /// <value>
        /// The master code.
        /// </value>
        public string MasterCode { get; set; }

        /// <summary>
        /// Gets or sets the licensee.
        /// </summary>
        /// <value>
        /// The licensee.
        /// </value>
        public string Licensee { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is multi-user.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is multi-user; otherwise, <c>false</c>.
        /// </value>
        public bool IsMultiUser { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is demo.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is demo; otherwise, <c>false</c>.
        /// </value>
        public bool IsDemo { get { return !IsBasic && !IsPro; } }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is basic.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is basic; otherwise, <c>false</c>.
        /// </value>
        public bool IsBasic { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is pro.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is pro; otherwise, <c>false</c>.
        /// </value>
        public bool IsPro { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is mechanics.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is mechanics; otherwise, <c>false</c>.
        /// </value>
        public bool IsMechanics { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is visualization.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is visualization; otherwise, <c>false</c>.
        /// </value>
        public bool IsVisualization { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is online.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is online; otherwise, <c>false</c>.
        /// </value>
        public bool IsOnline { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [should send MAC address].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [should send MAC address]; otherwise, <c>false</c>.
        /// </value>
        public bool ShouldSendMacAddress { get; set; }
    }
}
