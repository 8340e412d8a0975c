/*
 * Carries one on/off communication status behind the WriteCommunicationStatus code; the size of 2
 * is the code byte plus the status byte.
 */
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    /// <summary>
    /// Switches the communication status ReadCommunicationStatusResponse reads, as one byte.
    /// </summary>
    public class WriteCommunicationStatusCommand : PeripheralCommandBase
    {
        public WriteCommunicationStatusCommand() : base(CommandCode.WriteCommunicationStatus, 2)
        { }

        public bool Status { get; set; }

        internal override void LoadPayload(CommandReader reader)
        {
            // Loads the status from one 8-bit field, the byte that SavePayload writes through the
            // writer's bool overload.
            Status = reader.ReadBool(8);
        }

        protected override void SavePayload(CommandWriter writer)
        {
            writer.Write(Status);
        }
    }
}
