using ObroRio.EasyAccess.Communication.Job.Helpers;
using GalleTec.Protocols.Utility;

namespace ObroRio.EasyAccess.Communication.Job.CommandResponses.Uiu
{
	/// <summary>Write lock interface configuration response
	/// </summary>
	public sealed class WriteLockInterfaceConfigurationResponse : CommandResult
	{
		/// <summary>Constructor
		/// </summary>
		/// <param name="commandCode">command code</param>
		/// <param name="data64">data base64 string</param>
		public WriteLockInterfaceConfigurationResponse(byte commandCode, string data64)
			: base(commandCode, data64)
		{
		}

		/// <summary>Constructor
		/// </summary>
		/// <param name="commandCode">command code</param>
		/// <param name="reader">the command reader</param>
		public WriteLockInterfaceConfigurationResponse(byte commandCode, CommandReader reader)
			: base(commandCode, reader)
		{
		}

		/// <summary>Parse the data
		/// </summary>
		protected override void ParseData()
		{
		}
	}
}
