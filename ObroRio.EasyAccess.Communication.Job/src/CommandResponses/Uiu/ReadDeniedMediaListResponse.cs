using ObroRio.EasyAccess.Communication.Job.Helpers;
using GalleTec.Protocols.Utility;
using System.Collections.Generic;

namespace ObroRio.EasyAccess.Communication.Job.CommandResponses.Uiu
{
	/// <summary>Read denied media list response
	/// </summary>
	public class ReadDeniedMediaListResponse : CommandResult
	{
		/// <summary>Constructor
		/// </summary>
		/// <param name="commandCode">command code</param>
		/// <param name="data64">data base64 string</param>
		public ReadDeniedMediaListResponse(byte commandCode, string data64) : base(commandCode, data64)
		{
		}

		/// <summary>Constructor
		/// </summary>
		/// <param name="commandCode">command code</param>
		/// <param name="reader">the command reader</param>
		public ReadDeniedMediaListResponse(byte commandCode, CommandReader reader) : base(commandCode, reader)
		{
		}

		/// <summary>Media list
		/// </summary>
		public int[] MediaList { get; private set; }

		/// <summary>Parse data
		/// </summary>
		protected override void ParseData()
		{
			List<int> mediaList = new List<int>();
			// A 24-bit media code is read only while more than 16 bits remain after the position,
			// so trailing bits that cannot form a full entry are skipped; an empty reply gives an
			// empty array.
			while (Data.Position + 16 < Data.Size)
			{
				int mediumKc = Data.ReadInt(24);
				mediaList.Add(mediumKc);
			}

			MediaList = mediaList.ToArray();
		}
	}
}
