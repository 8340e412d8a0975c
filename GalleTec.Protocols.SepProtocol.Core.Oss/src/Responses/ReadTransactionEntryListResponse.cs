/*
 * Parses one block of the transaction log: a block number byte and 234 raw bytes. The bytes are
 * marshalled into a TransactionList struct only when some byte is non-zero, so an all-zero block
 * leaves TransactionList null.
 */
using System.Linq;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Data;
using GalleTec.Protocols.Utility;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Responses
{
    public class ReadTransactionEntryListResponse : DeviceResponse
    {
        private TransactionList? transactionList;

        public int Blocknummer { get; private set; }

        public byte[] Listenblock { get; private set; }

        public TransactionList? TransactionList { get { return transactionList; } }

        internal override void LoadPayload(CommandReader reader)
        {
            Blocknummer = reader.ReadInt(8);

            Listenblock = reader.ReadBytes(234);
            if (Listenblock.Any(a => a != 0))
            {
                transactionList = Listenblock.CastToStruct<TransactionList>();
            }
        }
    }
}
