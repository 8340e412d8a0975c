using System.Collections.Generic;

using ObroRio.EasyAccess.Communication.Job.Helpers;
using GalleTec.Protocols.Utility;

namespace ObroRio.EasyAccess.Communication.Job.CommandResponses.Component
{
	/// <summary>Read blacklist response
	/// </summary>
	public class ReadBlackListResponse : CommandResult
	{
		/// <summary>Constructor
		/// </summary>
		/// <param name="commandCode">command code</param>
		/// <param name="data64">data as base64 string</param>
		public ReadBlackListResponse(byte commandCode, string data64) : base(commandCode, data64)
		{
			// The list is created here so it is never null, even when the reply holds no entries.
			MediaCodes = new List<int>();
		}

		/// <summary>Constructor
		/// </summary>
		/// <param name="commandCode">command code</param>
		/// <param name="reader">command reader</param>
		public ReadBlackListResponse(byte commandCode, CommandReader reader) : base(commandCode, reader)
		{
			MediaCodes = new List<int>();
		}

		/// <summary>List of blacklisted media (max 8)
		/// </summary>
		public List<int> MediaCodes { get; private set; }

		/// <summary>Parse data
		/// </summary>
		protected override void ParseData()
		{
			// Running out of data ends the list early; the reader signals this with
			// InvalidOperationException, which is swallowed so a shorter list is a normal result.
			try
			{
				for(int i = 0; i < 8; i++) // max 8 elements in blacklist
				{    // content is: media code (3 byte, LSB first)
					int mediaCode = Data.ReadInt(24);

					MediaCodes.Add(mediaCode);
				}
			}
			catch(System.InvalidOperationException) // expected
			{
			}
		}
	}
}
