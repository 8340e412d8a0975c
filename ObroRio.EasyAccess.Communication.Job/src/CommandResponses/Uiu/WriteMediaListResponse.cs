/*
 * Reply type whose ParseData reads nothing, so only base CommandResult state is available. It can
 * be built from a string or from a CommandReader.
 */
using GalleTec.Protocols.Utility;

namespace ObroRio.EasyAccess.Communication.Job.CommandResponses.Uiu
{
    public class WriteMediaListResponse : CommandResult
    {
        public WriteMediaListResponse(byte commandCode, string data64)
            : base(commandCode, data64)
        { }

        public WriteMediaListResponse(byte commandCode, CommandReader reader)
        : base(commandCode, reader)
        { }

        protected override void ParseData()
        { }
    }
}
