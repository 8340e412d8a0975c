/*
 * Builds and reads the payload of a request for one block of the door group id list. Blocknummer
 * is the only payload field, and SavePayload and LoadPayload must keep the same 8-bit width so a
 * saved command loads back unchanged.
 */
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands
{
    /// <summary>
    /// Command 0x14; Blocknummer is written as 8 bits, so only 0..255 is meaningful.
    /// </summary>
    public class ReadDoorGroupIdListCommand : DeviceCommand
    {
        public ReadDoorGroupIdListCommand()
            : base()
        {
            Command = 0x14;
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
