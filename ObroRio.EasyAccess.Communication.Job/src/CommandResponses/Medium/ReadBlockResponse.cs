using System;

using ObroRio.EasyAccess.Communication.Job.Helpers;
using GalleTec.Protocols.Utility;

namespace ObroRio.EasyAccess.Communication.Job.CommandResponses.Medium
{
	/// <summary>Response for Read block
	/// </summary>
	public class ReadBlockResponse : CommandResult
	{
		/// <summary>Constructor
		/// </summary>
		/// <param name="commandCode">command code</param>
		/// <param name="data64">data as base64 string</param>
		public ReadBlockResponse(byte commandCode, string data64) : base(commandCode, data64)
		{
		}

		/// <summary>Medium block data
		/// </summary>
		public byte[] MediumBlockData { get; private set; }

		/// <summary>Parse data
		/// </summary>
		protected sealed override void ParseData()
		{
			// The first byte must echo the read block command code before the block is read.
			if(Data.ReadInt(8) != 0x01) throw new InvalidCastException("response data identification mismatch");

			// Everything after the identification byte is taken as block data, so its length
			// follows the reply length.
			MediumBlockData = Data.ReadBytes();
		}
	}
}
