using System;

using ObroRio.EasyAccess.Communication.Job.Helpers;
using GalleTec.Protocols.Utility;

namespace ObroRio.EasyAccess.Communication.Job.CommandResponses.Medium
{
	/// <summary>Response for Read fix data
	/// </summary>
	public class ReadFixDataResponse : CommandResult
	{
		/// <summary>Constructor
		/// </summary>
		/// <param name="commandCode">command code</param>
		/// <param name="data64">data as base64 string</param>
		public ReadFixDataResponse(byte commandCode, string data64) : base(commandCode, data64)
		{
		}

		/// <summary>Company code
		/// </summary>
		public int CompanyCode { get; private set; }

		/// <summary>System code
		/// </summary>
		public int SystemCode { get; private set; }

		/// <summary>Medium code
		/// </summary>
		public int MediumCode { get; private set; }

		/// <summary>Type code
		/// </summary>
		public int TypeCode { get; private set; }

		/// <summary>Parse data
		/// </summary>
		protected sealed override void ParseData()
		{
			// The first byte must echo the read fix data command code before the fixed data is
			// read.
			if (Data.ReadInt(8) != 0x03) throw new InvalidCastException("response data identification mismatch");

			// Fields total 64 bits: 16-bit company code, 8-bit system code, 24-bit medium code and
			// 8-bit type code.
			CompanyCode = Data.ReadInt(16);
			SystemCode = Data.ReadInt(8);
			MediumCode = Data.ReadInt(24);
			TypeCode = Data.ReadInt(8);
		}
	}
}
