/*
 * Reads a mutation number reply. Byte 0 is the sub-command code, and bytes 1–2 hold the number
 * little-endian, decoded on every access.
 */
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands.Peripherie;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses.Medium
{
    public sealed class ReadMutationNumberResponse : DeviceResponse
    {
        private const int _mutationNumberIndex = 1;

        public PeripherieSubCommandResponseCode SubCommand => (PeripherieSubCommandResponseCode)base.Data[0];

        public ushort MutationNumber => EndianBitConverter.Little.ToUInt16(base.Data, _mutationNumberIndex);

        public ReadMutationNumberResponse()
            : base()
        {
        }
    }
}
