/*
 * Reply type whose ParseData reads nothing, so it carries only base CommandResult state, whether
 * built from a string or from a CommandReader.
 */
using GalleTec.Protocols.Utility;

namespace ObroRio.EasyAccess.Communication.Job.CommandResponses.Uiu
{
    public class WriteAuthorizationMediaListResponse : CommandResult
    {
        public WriteAuthorizationMediaListResponse(byte commandCode, string data64)
            : base(commandCode, data64)
        { }

        public WriteAuthorizationMediaListResponse(byte commandCode, CommandReader reader)
        : base(commandCode, reader)
        { }

        protected override void ParseData()
        { }
    }
}
