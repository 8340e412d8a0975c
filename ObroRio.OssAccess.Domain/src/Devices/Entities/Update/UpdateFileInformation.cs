using System;
using System.Collections.Generic;
using System.Xml.Serialization;


namespace ObroRio.OssAccess.Domain.Devices.Entities.Update
{
    /// <summary>
    /// Persistable Information class about an UpdatableFile
    /// </summary>
    [XmlRoot("UpdateVersionPersistence")]
    public sealed class UpdateFileInformation
    {
        #region Properties
        public string Component { get; set; } =  String.Empty;
        public string Name { get; set; } = String.Empty;
        /// <summary>
        /// Lists start empty so a file without Files or SupportedVersions elements still
        /// deserializes to usable, non-null lists.
        /// </summary>
        public UpdateFileInformation()
        {
            SupportedVersions = new List<SupportedVersions>();
            Files = new();
        }

        /// <summary>
        /// Gets or sets the files.
        /// </summary>
        /// <value>The files.</value>
        public List<SoftwareFile> Files { get; set; }

        /// <summary>
        /// Gets or sets the supported versions.
        /// </summary>
        /// <value>The supported versions.</value>
        [XmlArray("SupportedVersions")]
        [XmlArrayItem("VersionRange")]
        public List<SupportedVersions> SupportedVersions { get; set; }
        #endregion
        #region Methods
        /// <summary>
        /// Name of the XML file an update package stores this information in; the XML root element
        /// is UpdateVersionPersistence, not the class name.
        /// </summary>
        public static string GetXmlFileName()
        {
            return "Info.xml";
        }
        #endregion
    }
}
