/*
 * Decodes a response payload on each property access, with nothing cached: byte 0 is read as a
 * sub-command code, and two ushorts are read from the Data buffer that the base class holds.
 */
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands.Peripherie;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses.Medium
{
    /// <summary>
    /// Segment length is at bytes 1 to 2 and data length at bytes 3 to 4, both little-endian.
    /// </summary>
    public sealed class ReadSegmentLengthResponse : DeviceResponse
    {
        private const int _segmentLengthIndex = 1;
        private const int _dataLengthIndex = 3;

        public PeripherieSubCommandResponseCode SubCommand => (PeripherieSubCommandResponseCode)Data[0];

        public ushort SegmentLength => EndianBitConverter.Little.ToUInt16(base.Data, _segmentLengthIndex);

        /// <summary>
        /// For example, Data[3] = 0x10 and Data[4] = 0x02 give 0x0210, which is 528.
        /// </summary>
        public ushort DataLength => EndianBitConverter.Little.ToUInt16(base.Data, _dataLengthIndex);

        public ReadSegmentLengthResponse() : base()
        {
        }
    }
}
