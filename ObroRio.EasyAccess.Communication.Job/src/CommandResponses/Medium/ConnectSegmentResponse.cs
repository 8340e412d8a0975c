using System;

using ObroRio.EasyAccess.Communication.Job.Helpers;
using GalleTec.Protocols.Utility;

namespace ObroRio.EasyAccess.Communication.Job.CommandResponses.Medium
{
	/// <summary>Response for connecting to a segment
	/// </summary>
	public class ConnectSegmentResponse : CommandResult
	{
		/// <summary>Constructor
		/// </summary>
		/// <param name="commandCode">command code</param>
		/// <param name="data64">data as base64 string</param>
		public ConnectSegmentResponse(byte commandCode, string data64) : base(commandCode, data64)
		{
		}

		/// <summary>Parse data
		/// </summary>
		protected sealed override void ParseData()
		{
			// The first byte echoes the medium command code; connect segment replies must carry
			// zero or parsing stops with an exception.
			if (Data.ReadInt(8) != 0) throw new InvalidCastException("response data identification mismatch");
		}
	}
}
