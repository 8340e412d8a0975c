/*
 * Reply type whose ParseData reads no fields, so an instance holds only what the base
 * CommandResult keeps. It can be built from a string or from an existing CommandReader.
 */
using GalleTec.Protocols.Utility;

namespace ObroRio.EasyAccess.Communication.Job.CommandResponses.Uiu
{
    public class DeleteTransactionsResponse : CommandResult
    {
        public DeleteTransactionsResponse(byte commandCode, string data64)
            : base(commandCode, data64)
        { }

        public DeleteTransactionsResponse(byte commandCode, CommandReader reader)
        : base(commandCode, reader)
        { }

        protected override void ParseData()
        { }
    }
}
