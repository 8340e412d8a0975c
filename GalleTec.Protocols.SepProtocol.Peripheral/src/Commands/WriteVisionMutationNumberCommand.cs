/*
 * Sends the 16-bit Vision mutation number behind the WriteVisionMutationNumber code; the size of 3
 * is the code byte plus two bytes.
 */
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    /// <summary>
    /// Writes the 16-bit Vision mutation number ReadVisionMutationNumberResponse reads.
    /// </summary>
    public class WriteVisionMutationNumberCommand : PeripheralCommandBase
    {
        public WriteVisionMutationNumberCommand() : base(CommandCode.WriteVisionMutationNumber, 3)
        { }

        public int MutationNumber { get; set; }

        internal override void LoadPayload(CommandReader reader)
        {
            MutationNumber = reader.ReadInt(16);
        }

        protected override void SavePayload(CommandWriter writer)
        {
            // Only values from 0 to 65535 fit the 16-bit field, which LoadPayload reads back into
            // MutationNumber.
            writer.Write(MutationNumber, 16);
        }
    }
}
