/*
 * Carries one on/off time zone status behind the WriteTimeZoneStatus code; the size of 2 is the
 * code byte plus the status byte.
 */
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    /// <summary>
    /// Switches the time zone status ReadTimeZoneStatusResponse reads, as one byte.
    /// </summary>
    public class WriteTimeZoneStatusCommand : PeripheralCommandBase
    {
        public WriteTimeZoneStatusCommand() : base(CommandCode.WriteTimeZoneStatus, 2)
        { }

        public bool Status { get; set; }

        internal override void LoadPayload(CommandReader reader)
        {
            // Loaded from one 8-bit field, the byte SavePayload writes through the writer's bool
            // overload.
            Status = reader.ReadBool(8);
        }

        protected override void SavePayload(CommandWriter writer)
        {
            writer.Write(Status);
        }
    }
}
