/*
 * Response carrying a segment length and then a data length, each a 16-bit field; size 5 counts
 * the command code byte plus four payload bytes. Both methods use the same order.
 */
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
	public class ReadSegmentLengthResponse : PeripheralResponseBase
	{
		public ReadSegmentLengthResponse()
			: base(CommandCode.ReadSegmentLength, 5)
		{
		}

		public int SegmentLength { get; set; }

		public int DataLength { get; set; }

		internal override void LoadPayload(CommandReader reader)
		{
			SegmentLength = reader.ReadInt(16);
			DataLength = reader.ReadInt(16);
		}

		protected override void SavePayload(CommandWriter writer)
		{
			writer.Write(SegmentLength, 16);
			writer.Write(DataLength, 16);
		}
	}
}
