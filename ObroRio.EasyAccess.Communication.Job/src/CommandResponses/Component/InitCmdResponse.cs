using System;

using ObroRio.EasyAccess.Communication.Job.Helpers;
using GalleTec.Utility.Core.Data;
using GalleTec.Protocols.Utility;

namespace ObroRio.EasyAccess.Communication.Job.CommandResponses.Component
{
	/// <summary>Init command response
	/// </summary>
	public class InitCmdResponse : CommandResult
	{
		/// <summary>Constructor
		/// </summary>
		/// <param name="commandCode">command code</param>
		/// <param name="data64">data as base64 string</param>
		public InitCmdResponse(byte commandCode, string data64) : base(commandCode, data64)
		{
		}

		/// <summary>Cylinder code
		/// </summary>
		public int CylinderCode { get; private set; }

		/// <summary>Firmware
		/// </summary>
		public string Firmware { get; private set; }

		/// <summary>Initialization date
		/// </summary>
		public DateTime InitializationDate { get; private set; }

		/// <summary>Component type
		/// </summary>
		public int ComponentType { get; private set; }

		/// <summary>License profile
		/// </summary>
		public int LicenseProfile { get; private set; }

		/// <summary>Parse data
		/// </summary>
		protected override void ParseData()
		{
			CylinderCode = Data.ReadInt(16);
			Firmware = Data.ReadAsciiString(6);
			// These 16 bits are skipped; they are read only to reach the date field.
			Data.ReadInt(16);

			// The date is packed into 16 bits: 5-bit day, 4-bit month and 7-bit year offset, so
			// years span 2000 to 2127.
			int day = Data.ReadInt(5);
			int month = Data.ReadInt(4);
			int year = 2000 + Data.ReadInt(7);

			InitializationDate = DateTimeFactory.Create(year, month, day);

			// Component type and license profile follow the packed date as one byte each.
			ComponentType = Data.ReadInt(8);
			LicenseProfile = Data.ReadInt(8);
		}

	}
}
