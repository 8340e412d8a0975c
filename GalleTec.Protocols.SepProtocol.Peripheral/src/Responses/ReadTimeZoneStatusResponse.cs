/*
 * Response with one status flag held in a full byte; size 2 covers the command code and that byte.
 * Loading reads an 8-bit bool, while saving calls the writer's bool overload with no width.
 */
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class ReadTimeZoneStatusResponse : PeripheralResponseBase
    {
        public ReadTimeZoneStatusResponse()
            : base(CommandCode.ReadTimeZoneStatus, 2)
        {
        }

        public bool Status { get; set; }

        internal override void LoadPayload(CommandReader reader)
        {
            Status = reader.ReadBool(8);
        }

        protected override void SavePayload(CommandWriter writer)
        {
            writer.Write(Status);
        }
    }
}
