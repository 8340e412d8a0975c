/*
 * Holds a two-byte reply whose content is one little-endian unsigned 16-bit mutation number,
 * decoded on each read.
 */
using GalleTec.Utility.Core.Converter;
using GalleTec.Utility.Core.Data;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses.Medium
{
    public sealed class ReadVisionMutationNumberResponse : DeviceResponse
    {
        public ReadVisionMutationNumberResponse()
            : base(DeviceCommandResponseCode.ReadVisionMutationNumber, new byte[2])
        {
        }

        public ushort MutationNumber => EndianBitConverter.Little.ToUInt16(base.Data, 0);
    }
}
