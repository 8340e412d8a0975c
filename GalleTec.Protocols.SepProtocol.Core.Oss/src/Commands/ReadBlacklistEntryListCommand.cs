/*
 * Builds command 0x16, which asks for one block of the blacklist entry list; Blocknummer is the
 * whole payload, written and read back as a single 8-bit field.
 */
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands
{
    public class ReadBlacklistEntryListCommand : DeviceCommand
    {
        public ReadBlacklistEntryListCommand()
            : base()
        {
            Command = 0x16;
        }

        public int Blocknummer { get; set; }

        protected override void SavePayload(CommandWriter writer)
        {
            writer.Write(this.Blocknummer, 8);
        }

        internal override void LoadPayload(CommandReader reader)
        {
            Blocknummer = reader.ReadInt(8);
        }
    }
}
