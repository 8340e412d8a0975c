using System;

using ObroRio.EasyAccess.Communication.Job.Helpers;
using GalleTec.Protocols.Utility;

namespace ObroRio.EasyAccess.Communication.Job.CommandResponses.Medium
{
	/// <summary>Response for Read mutation segment info
	/// </summary>
	public class ReadMutationSegmentInfoResponse : CommandResult
	{
		/// <summary>Constructor
		/// </summary>
		/// <param name="commandCode">command code</param>
		/// <param name="data64">data as base64 string</param>
		public ReadMutationSegmentInfoResponse(byte commandCode, string data64)
			: base(commandCode, data64)
		{
		}

		/// <summary>Commands segment end
		/// </summary>
		public int CommandsSegmentEnd { get; private set; }

		/// <summary>Result segment start
		/// </summary>
		public int ResultSegmentStart { get; private set; }

		/// <summary>Result segment end
		/// </summary>
		public int ResultSegmentEnd { get; private set; }

		/// <summary>If there are job results
		/// </summary>
		public bool HasJobResults
		{
			get
			{
				// Results exist only when the end lies beyond the start; equal values mean an
				// empty result segment.
				return ResultSegmentStart < ResultSegmentEnd;
			}
		}

		/// <summary>Parse data
		/// </summary>
		protected sealed override void ParseData()
		{
			// The first byte must echo the read mutation segment info command code before the
			// three offsets are read.
			if (Data.ReadInt(8) != 0x12) throw new InvalidCastException("response data identification mismatch");

			// The wire order is result start, commands end, result end, which differs from the
			// order of the properties.
			ResultSegmentStart = Data.ReadInt(16);
			CommandsSegmentEnd = Data.ReadInt(16);
			ResultSegmentEnd = Data.ReadInt(16);
		}
	}
}
