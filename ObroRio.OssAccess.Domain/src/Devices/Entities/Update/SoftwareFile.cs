namespace ObroRio.OssAccess.Domain.Devices.Entities.Update
{
    /// <summary>
    /// Represents a persistable sofware file of am UpdateFileInformation
    /// </summary>
    public class SoftwareFile
	{
        /// <summary>
        /// The relative path and filename to this file in the UpdateFileInformation
        /// </summary>
        public string Filename { get; set; }

        /// <summary>
        /// The Md5 checksum.
        /// </summary>
        /// <value>The md5.</value>
        public string Md5 { get; set; }
    }
}
