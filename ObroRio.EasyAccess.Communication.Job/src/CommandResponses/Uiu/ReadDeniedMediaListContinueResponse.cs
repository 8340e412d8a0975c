/*
 * Reply type for continuing a list read. Its ParseData reads nothing, so it holds only base
 * CommandResult state, whether built from a string or from a CommandReader.
 */
using GalleTec.Protocols.Utility;

namespace ObroRio.EasyAccess.Communication.Job.CommandResponses.Uiu
{
    public class ReadDeniedMediaListContinueResponse : CommandResult
    {
        public ReadDeniedMediaListContinueResponse(byte commandCode, string data64)
            : base(commandCode, data64)
        { }

        public ReadDeniedMediaListContinueResponse(byte commandCode, CommandReader reader)
        : base(commandCode, reader)
        { }

        protected override void ParseData()
        { }
    }
}
