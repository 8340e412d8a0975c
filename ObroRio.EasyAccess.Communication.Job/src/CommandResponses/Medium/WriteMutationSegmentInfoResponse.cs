using System;

using ObroRio.EasyAccess.Communication.Job.Helpers;
using GalleTec.Protocols.Utility;

namespace ObroRio.EasyAccess.Communication.Job.CommandResponses.Medium
{
	/// <summary>Response for Write mutation segment info
	/// </summary>
	public class WriteMutationSegmentInfoResponse : CommandResult
	{
		/// <summary>Constructor
		/// </summary>
		/// <param name="commandCode">command code</param>
		/// <param name="data64">data as base64 string</param>
		public WriteMutationSegmentInfoResponse(byte commandCode, string data64)
			: base(commandCode, data64)
		{
		}

		/// <summary>Parse data
		/// </summary>
		protected sealed override void ParseData()
		{
			// The first byte must echo the write mutation segment info command code, otherwise the
			// reply belongs to another command and is rejected.
			if (Data.ReadInt(8) != 0x13) throw new InvalidCastException("response data identification mismatch");
		}
	}
}
