using System;

using ObroRio.EasyAccess.Communication.Job.Helpers;
using GalleTec.Protocols.Utility;

namespace ObroRio.EasyAccess.Communication.Job.CommandResponses.Medium
{
	/// <summary>Read communication status response
	/// </summary>
	public class ReadCommunicationStatusResponse : CommandResult
	{
		/// <summary>Constructor
		/// </summary>
		/// <param name="commandCode">command code</param>
		/// <param name="data64">data as base64 string</param>
		public ReadCommunicationStatusResponse(byte commandCode, string data64) : base(commandCode, data64)
		{
		}

		/// <summary>Communication function
		/// </summary>
		public bool CommunicationFunction { get; private set; }

		/// <summary>Parse data
		/// </summary>
		protected sealed override void ParseData()
		{
			// The first byte must echo the read communication status command code before the
			// payload is read.
			if(Data.ReadInt(8) != 0x06) throw new InvalidCastException("response data identification mismatch");

			// Unlike the segment status flag, this flag occupies a whole byte.
			CommunicationFunction = Data.ReadBool(8);
		}
	}
}
