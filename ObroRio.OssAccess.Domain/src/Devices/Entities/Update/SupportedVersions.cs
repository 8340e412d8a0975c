using System.Xml.Serialization;


namespace ObroRio.OssAccess.Domain.Devices.Entities.Update
{
	/// <summary>
	/// Represents the version of an UpdateFileInformation and/or supported range
	/// </summary>
	public sealed class SupportedVersions
	{
		#region Properties
		
		/// <summary>
		/// Gets or sets the min ossserver version.
		/// </summary>
		/// <value>The minimum.</value>
		public string Minimum { get; set; }

		/// <summary>
		/// Gets or sets the max ossserver version.
		/// </summary>
		/// <value>The maximum.</value>
		public string Maximum { get; set; }
		#endregion
	}
}
