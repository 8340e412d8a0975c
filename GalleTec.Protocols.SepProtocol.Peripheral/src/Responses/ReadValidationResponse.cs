/*
 * Response carrying a nullable date followed by a 16-bit validation distance. Loading and saving
 * use the same order. The fixed size 6 includes the command code byte.
 */
using System;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands;
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
	public class ReadValidationResponse : PeripheralResponseBase
	{
		public ReadValidationResponse()
			: base(CommandCode.ReadValidation, 6)
		{
		}

		public DateTime? Date { get; set; }

		public int ValidationDistance { get; set; }

		internal override void LoadPayload(CommandReader reader)
		{
			Date = reader.ReadDate();
			ValidationDistance = reader.ReadInt(16);
		}

		protected override void SavePayload(CommandWriter writer)
		{
			writer.WriteDate(Date);
			writer.Write(ValidationDistance, 16);
		}
	}
}
