/*
 * Represents a mutation segment info reply in seven data bytes. A sub-command code is in byte 0,
 * followed by three little-endian 16-bit values at offsets 1, 3 and 5. The parameterised
 * constructor writes those fields at the same offsets the getters read, so values round-trip
 * unchanged. The parameterless one only passes a fresh seven-byte array.
 */
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands.Medium;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses.Medium
{
    public sealed class ReadMutationSegmentInfoResponse : DeviceResponse
    {
        public ReadMutationSegmentInfoResponse()
            : base(DeviceCommandResponseCode.MediumExtensionCommand, new byte[7])
        { }

        public ReadMutationSegmentInfoResponse(ushort responseStart, ushort nextCommand, ushort nextResponse)
            : base(DeviceCommandResponseCode.MediumExtensionCommand, new byte[7])
        {
            Data[0] = (byte)MediumSubCommandResponseCode.ReadMutationSegmentInfo;
            EndianBitConverter.Little.CopyBytes(responseStart, Data, 1);
            EndianBitConverter.Little.CopyBytes(nextCommand, Data, 3);
            EndianBitConverter.Little.CopyBytes(nextResponse, Data, 5);
        }

        public MediumSubCommandResponseCode SubCommand => (MediumSubCommandResponseCode)Data[0];

        public ushort ResponseStart => EndianBitConverter.Little.ToUInt16(Data, 1);

        public ushort NextCommand => EndianBitConverter.Little.ToUInt16(Data, 3);

        public ushort NextResponse => EndianBitConverter.Little.ToUInt16(Data, 5);
    }
}
