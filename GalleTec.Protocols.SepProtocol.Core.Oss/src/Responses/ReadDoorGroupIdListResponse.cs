/*
 * Reads one block of the door group list as a block number byte and 100 raw bytes, kept undecoded
 * in Listenblock.
 */
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Responses
{
    public class ReadDoorGroupIdListResponse : DeviceResponse
    {
        public int Blocknummer { get; private set; }

        public byte[] Listenblock { get; private set; }

        internal override void LoadPayload(CommandReader reader)
        {
            Blocknummer = reader.ReadInt(8);
            Listenblock = reader.ReadBytes(100);
        }
    }
}
