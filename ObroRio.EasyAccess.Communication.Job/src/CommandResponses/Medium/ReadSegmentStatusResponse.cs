using System;

using ObroRio.EasyAccess.Communication.Job.Helpers;
using GalleTec.Protocols.Utility;

namespace ObroRio.EasyAccess.Communication.Job.CommandResponses.Medium
{
	/// <summary>Response for Read segment status
	/// </summary>
	public class ReadSegmentStatusResponse : CommandResult
	{
		/// <summary>Constructor
		/// </summary>
		/// <param name="commandCode">command code</param>
		/// <param name="data64">data as base64 string</param>
		public ReadSegmentStatusResponse(byte commandCode, string data64) : base(commandCode, data64)
		{
		}

		/// <summary>Mutation active
		/// </summary>
		public bool MutationActive { get; private set; }

		/// <summary>Parse data
		/// </summary>
		protected sealed override void ParseData()
		{
			// The first byte must echo the read segment status command code before any payload is
			// read.
			if(Data.ReadInt(8) != 8) throw new InvalidCastException("response data identification mismatch");

			// Only a single bit is taken for the flag, not a full byte.
			MutationActive = Data.ReadBool(1);
		}
	}
}
