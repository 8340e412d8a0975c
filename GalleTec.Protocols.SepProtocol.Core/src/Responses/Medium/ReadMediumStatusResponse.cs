/*
 * Exposes a medium status reply as properties read on demand from the response data. Byte 0 is a
 * sub-command code. Byte 1 packs six single-bit flags in bits 0 and 4–7, with a segment version
 * taken from bits 1–3.
 */
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands.Peripherie;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses.Medium
{
    public sealed class ReadMediumStatusResponse : DeviceResponse
    {
        public PeripherieSubCommandResponseCode SubCommand => (PeripherieSubCommandResponseCode)Data[0];

        public bool FreepassOffFunction => Data[1].GetBitToBoolean(0);

        public int SegmentVersion => Data[1].GetBits(1, 3);

        public bool HasCommunicationBit => Data[1].GetBitToBoolean(4);

        public bool ChangeBattery => Data[1].GetBitToBoolean(5);

        public bool DisassembleFunction => Data[1].GetBitToBoolean(6);

        public bool ValidationActive => Data[1].GetBitToBoolean(7);

        public ReadMediumStatusResponse() : base()
        {
        }
    }
}
