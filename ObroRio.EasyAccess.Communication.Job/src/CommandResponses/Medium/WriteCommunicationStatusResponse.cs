using System;

using ObroRio.EasyAccess.Communication.Job.Helpers;
using GalleTec.Protocols.Utility;

namespace ObroRio.EasyAccess.Communication.Job.CommandResponses.Medium
{
	/// <summary>Response for Write communication status
	/// </summary>
	public class WriteCommunicationStatusResponse : CommandResult
	{
		/// <summary>Constructor
		/// </summary>
		/// <param name="commandCode">command code</param>
		/// <param name="data64">data as base64 string</param>
		public WriteCommunicationStatusResponse(byte commandCode, string data64) : base(commandCode, data64)
		{
		}

		/// <summary>Parse data
		/// </summary>
		protected sealed override void ParseData()
		{
			// The first byte must echo the write communication status command code, otherwise the
			// reply is rejected with an exception.
			if(Data.ReadInt(8) != 0x07) throw new InvalidCastException("response data identification mismatch");
		}
	}
}
