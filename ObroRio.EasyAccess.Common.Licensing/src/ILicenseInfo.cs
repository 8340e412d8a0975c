namespace ObroRio.EasyAccess.Common.Licensing
{
	/// <summary>
	/// Model for license information - source: deserialized license XML
	/// </summary>
	public interface ILicenseInfo
	{
		/// <summary>
		/// Gets the license key.
		/// </summary>
		/// <value>
		/// The license key.
		/// </value>
		string LicenseKey { get; }

		/// <summary>
		/// Gets the license number.
		/// </summary>
		/// <value>
		/// The license number.
		/// </value>
		long LicenseNumber { get; }

		/// <summary>
		/// Gets the version.
		/// </summary>
		/// <value>
		/// The version.
		/// </value>
		string Version { get; }

		/// <summary>
		/// Gets the master code.
		/// </summary>
		/// <value>
		/// The master code.
		/// </value>
		string MasterCode { get; }

		/// <summary>
		/// Gets the licensee.
		/// </summary>
		/// <value>
		/// The licensee.
		/// </value>
		string Licensee { get; }

		/// <summary>
		/// Gets a value indicating whether this instance is multi-user.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is multi-user; otherwise, <c>false</c>.
		/// </value>
		bool IsMultiUser { get; }

		/// <summary>
		/// Gets a value indicating whether this instance is demo.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is demo; otherwise, <c>false</c>.
		/// </value>
		bool IsDemo { get; }

		/// <summary>
		/// Gets a value indicating whether this instance is basic.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is basic; otherwise, <c>false</c>.
		/// </value>
		bool IsBasic { get; }

		/// <summary>
		/// Gets a value indicating whether this instance is pro.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is pro; otherwise, <c>false</c>.
		/// </value>
		bool IsPro { get; }

		/// <summary>
		/// Gets a value indicating whether this instance is mechanics.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is mechanics; otherwise, <c>false</c>.
		/// </value>
		bool IsMechanics { get; }

		/// <summary>
		/// Gets a value indicating whether this instance is visualization.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is visualization; otherwise, <c>false</c>.
		/// </value>
		bool IsVisualization { get; }

		/// <summary>
		/// Gets a value indicating whether this instance is online.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is online; otherwise, <c>false</c>.
		/// </value>
		bool IsOnline { get; }

		/// <summary>
		/// Gets a value indicating whether [should send mac address].
		/// </summary>
		/// <value>
		///   <c>true</c> if [should send mac address]; otherwise, <c>false</c>.
		/// </value>
		bool ShouldSendMacAddress { get; }
	}
}
