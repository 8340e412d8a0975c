/*
 * Carries code 0x23 with two 8-bit fields, the default and then the extended unlock time in
 * seconds, written and read in that order.
 */
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands
{
    public class WriteUnlockTimeCommand : DeviceCommand
    {
        public WriteUnlockTimeCommand() : base()
        {
            Command = 0x23;
        }
        public int DefaultSeconds { get; set; }

        public int ExtendedSeconds { get; set; }

        protected override void SavePayload(CommandWriter writer)
        {
            // The byte cast keeps the low 8 bits, so 300 seconds would go out as 44.
            writer.Write((byte)DefaultSeconds, 8);
            writer.Write((byte)ExtendedSeconds, 8);
        }

        internal override void LoadPayload(CommandReader reader)
        {
            DefaultSeconds = reader.ReadInt(8);
            ExtendedSeconds = reader.ReadInt(8);
        }

    }
}
