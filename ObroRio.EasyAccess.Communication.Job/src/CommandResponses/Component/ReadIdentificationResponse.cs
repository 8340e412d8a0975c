using System;
using System.Text;

using ObroRio.EasyAccess.Communication.Job.Helpers;
using GalleTec.Protocols.Utility;

namespace ObroRio.EasyAccess.Communication.Job.CommandResponses.Component
{
	/// <summary>Read identification response
	/// </summary>
	public class ReadIdentificationResponse : CommandResult
	{
		/// <summary>Constructor
		/// </summary>
		/// <param name="commandCode">command code</param>
		/// <param name="data64">data as base64 string</param>
		public ReadIdentificationResponse(byte commandCode, string data64) : base(commandCode, data64)
		{
		}

		/// <summary>Company code
		/// </summary>
		public int CompanyCode { get; private set; }

		/// <summary>System code
		/// </summary>
		public int SystemCode { get; private set; }

		/// <summary>Cylinder code
		/// </summary>
		public int CylinderCode { get; private set; }

		/// <summary>Kc size
		/// </summary>
		public int KcSize { get; private set; }

		/// <summary>Model ID
		/// </summary>
		public int ModelId { get; private set; }

		/// <summary>Firmware
		/// </summary>
		public string Firmware { get; private set; }

		/// <summary>Parse data
		/// </summary>
		protected override void ParseData()
		{
			// The layout is 16-bit company code, 8-bit system code, 16-bit cylinder code, 24-bit
			// size, 8-bit model and six firmware bytes.
			CompanyCode = Data.ReadInt(16);
			SystemCode = Data.ReadInt(8);
			CylinderCode = Data.ReadInt(16);
			KcSize = Data.ReadInt(24);
			ModelId = Data.ReadInt(8);
			byte[] fwBytes = Data.ReadBytes(6);

			// Trim removes padding around the six ASCII firmware characters.
			Firmware = Encoding.ASCII.GetString(fwBytes).Trim();
		}

	}
}
