/*
 * Holds the transaction reply types. The shared abstract base cuts the payload into 8-byte
 * records, and the first and continuation reply classes add only constructors. Each reply carries
 * a sequence of raw byte arrays for later decoding.
 */
using GalleTec.Protocols.Utility;
using System.Collections.Generic;

namespace ObroRio.EasyAccess.Communication.Job.CommandResponses.Uiu
{
    public class ReadTransactionsContinueResponse : ReadTransactionsResponseBase
    {
        public ReadTransactionsContinueResponse(byte commandCode, string data64)
            : base(commandCode, data64)
        { }

        public ReadTransactionsContinueResponse(byte commandCode, CommandReader reader)
        : base(commandCode, reader)
        { }
    }

    /// <summary>
    /// Both transaction reply types inherit this ParseData, so they decode the payload in the same
    /// way.
    /// </summary>
    public abstract class ReadTransactionsResponseBase : CommandResult
    {
        protected ReadTransactionsResponseBase(byte commandCode, string data64)
            : base(commandCode, data64)
        { }

        protected ReadTransactionsResponseBase(byte commandCode, CommandReader reader)
        : base(commandCode, reader)
        { }

        public IEnumerable<byte[]> Transactions { get; private set; }

        protected override void ParseData()
        {
            var transactions = new List<byte[]>();
            // Records are taken while more than 16 units remain past Position, which leaves the
            // last 16 unread. Transactions is set to an array, possibly an empty one.
            while(Data.Position + 16 < Data.Size)
            {
                // Each record is kept as its raw 8 bytes and is not interpreted here.
                var data = Data.ReadBytes(8);
                transactions.Add(data);
            }

            Transactions = transactions.ToArray();
        }
    }

    public class ReadTransactionsResponse : ReadTransactionsResponseBase
    {
        public ReadTransactionsResponse(byte commandCode, string data64)
            : base(commandCode, data64)
        { }

        public ReadTransactionsResponse(byte commandCode, CommandReader reader)
        : base(commandCode, reader)
        { }
    }
}
