/*
 * Parses one block of the blacklist: a block number byte and 208 raw bytes. The bytes are
 * marshalled into a BlackList struct only if at least one of them is non-zero.
 */
using System.Linq;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Data;
using GalleTec.Protocols.Utility;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Responses
{
    public class ReadBlacklistEntryListResponse : DeviceResponse
    {
        private BlackList? blackList;

        public int Blocknummer { get; private set; }

        public byte[] Listenblock { get; private set; }

        public BlackList? BlackList { get { return blackList; } }

        internal override void LoadPayload(CommandReader reader)
        {
            Blocknummer = reader.ReadInt(8);

            Listenblock = reader.ReadBytes(208);
            // An all-zero block leaves BlackList null instead of a struct full of zeros.
            if (Listenblock.Any(a => a != 0))
            {
                blackList = Listenblock.CastToStruct<BlackList>();
            }
        }
    }
}
