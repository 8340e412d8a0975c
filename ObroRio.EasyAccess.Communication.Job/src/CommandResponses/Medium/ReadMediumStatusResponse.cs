using System;

using ObroRio.EasyAccess.Communication.Job.Helpers;
using GalleTec.Protocols.Utility;

namespace ObroRio.EasyAccess.Communication.Job.CommandResponses.Medium
{
	/// <summary>Read medium status response
	/// </summary>
	public class ReadMediumStatusResponse : CommandResult
	{
		/// <summary>Constructor
		/// </summary>
		/// <param name="commandCode">command code</param>
		/// <param name="data64">data as base64 string</param>
		public ReadMediumStatusResponse(byte commandCode, string data64) : base(commandCode, data64)
		{
		}

		/// <summary>Freepass off
		/// </summary>
		public bool FreepassOff { get; private set; }

		/// <summary>Segment version
		/// </summary>
		public int SegmentVersion { get; private set; }

		/// <summary>Communication function
		/// </summary>
		public bool CommunicationFunction { get; private set; }

		/// <summary>Battery exchange function
		/// </summary>
		public bool BatteryExchangeFunction { get; private set; }

		/// <summary>Removal function
		/// </summary>
		public bool RemovalFunction { get; private set; }

		/// <summary>Validation function
		/// </summary>
		public bool ValidationFunction { get; private set; }

		/// <summary>Parse data
		/// </summary>
		protected sealed override void ParseData()
		{
			// The first byte must echo the read medium status command code before the status byte
			// is read.
			if(Data.ReadInt(8) != 0x4) throw new InvalidCastException("response data identification mismatch");

			// The six fields below fill exactly one byte: 1 + 3 + 1 + 1 + 1 + 1 bits, so the
			// segment version ranges from 0 to 7; reordering them changes every value.
			FreepassOff = Data.ReadBool(1);
			SegmentVersion = Data.ReadInt(3);
			CommunicationFunction = Data.ReadBool(1);
			BatteryExchangeFunction = Data.ReadBool(1);
			RemovalFunction = Data.ReadBool(1);
			ValidationFunction = Data.ReadBool(1);
		}
	}
}
