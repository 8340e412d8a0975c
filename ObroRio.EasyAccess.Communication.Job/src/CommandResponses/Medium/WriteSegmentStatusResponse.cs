using System;

using ObroRio.EasyAccess.Communication.Job.Helpers;
using GalleTec.Protocols.Utility;

namespace ObroRio.EasyAccess.Communication.Job.CommandResponses.Medium
{
	/// <summary>Response for write segment status
	/// </summary>
	public class WriteSegmentStatusResponse : CommandResult
	{
		/// <summary>Constructor
		/// </summary>
		/// <param name="commandCode">command code</param>
		/// <param name="data64">data as base64 string</param>
		public WriteSegmentStatusResponse(byte commandCode, string data64) : base(commandCode, data64)
		{
		}

		/// <summary>Parse data
		/// </summary>
		protected sealed override void ParseData()
		{
			if(Data.ReadInt(8) != 0x09) throw new InvalidCastException("response data identification mismatch");
		}
	}
}
