/*
 * Reply type with an empty ParseData, so it carries only base CommandResult state. It can be built
 * from a string or from a CommandReader.
 */
using GalleTec.Protocols.Utility;

namespace ObroRio.EasyAccess.Communication.Job.CommandResponses.Uiu
{
    public class WriteExtendedLockDataResponse : CommandResult
    {
        public WriteExtendedLockDataResponse(byte commandCode, string data64)
            : base(commandCode, data64) { }

        public WriteExtendedLockDataResponse(byte commandCode, CommandReader reader)
        : base(commandCode, reader) { }

        protected override void ParseData() { }
    }
}
