namespace ObroRio.EasyAccess.Communication.Job.CommandResponses.Uiu
{
	/// <summary>Write lock data response
	/// </summary>
	public class WriteLockDataResponse : CommandResult
	{
		/// <summary>Constructor
		/// </summary>
		/// <param name="commandCode">command code</param>
		/// <param name="data64">data base64 string</param>
		public WriteLockDataResponse(byte commandCode, string data64) : base(commandCode, data64)
		{
		}

		/// <summary>Constructor
		/// </summary>
		/// <param name="commandCode">command code</param>
		/// <param name="reader">the command reader</param>
		public WriteLockDataResponse(byte commandCode, GalleTec.Protocols.Utility.CommandReader reader) : base(commandCode, reader)
		{
		}

		/// <summary>Parse the data
		/// </summary>
		protected override void ParseData()
		{
		}
	}
}
