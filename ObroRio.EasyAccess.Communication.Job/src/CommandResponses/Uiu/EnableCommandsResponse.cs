/*
 * Reply type that can be built only from a CommandReader. Its ParseData is empty, so no payload
 * fields are read.
 */
using GalleTec.Protocols.Utility;

namespace ObroRio.EasyAccess.Communication.Job.CommandResponses.Uiu
{
    public class EnableCommandsResponse : CommandResult
    {
        public EnableCommandsResponse(byte commandCode, CommandReader reader)
            : base(commandCode, reader) { }

        protected override void ParseData() { }
    }
}
