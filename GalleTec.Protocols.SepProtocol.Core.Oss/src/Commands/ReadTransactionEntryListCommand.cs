/*
 * Builds and reads the payload of a request for one block of the transaction entry list.
 * Blocknummer is the only payload field, so SavePayload and LoadPayload must agree on its 8-bit
 * width for a round trip to hold.
 */
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands
{
    /// <summary>
    /// Command 0x17; Blocknummer is written as 8 bits.
    /// </summary>
    public class ReadTransactionEntryListCommand : DeviceCommand
    {
        public ReadTransactionEntryListCommand()
            : base()
        {
            Command = 0x17;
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
