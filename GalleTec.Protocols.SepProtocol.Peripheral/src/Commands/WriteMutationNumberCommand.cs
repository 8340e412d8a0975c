/*
 * Sends one 16-bit mutation number behind the WriteMutationNumber code; the size of 3 is the code
 * byte plus two bytes.
 */
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    /// <summary>
    /// Writes the 16-bit mutation number ReadMutationNumberResponse reads.
    /// </summary>
    public class WriteMutationNumberCommand : PeripheralCommandBase
    {
        public WriteMutationNumberCommand() : base(CommandCode.WriteMutationNumber, 3)
        { }

        public int MutationNumber { get; set; }

        internal override void LoadPayload(CommandReader reader)
        {
            MutationNumber = reader.ReadInt(16);
        }

        protected override void SavePayload(CommandWriter writer)
        {
            // Only values from 0 to 65535 fit the 16-bit field that LoadPayload reads back.
            writer.Write(MutationNumber, 16);
        }
    }
}
