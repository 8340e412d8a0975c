/*
 * Reply with a single LastTalPage byte, written back as 8 bits; the length 2 is that byte plus the
 * command code.
 */
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class ReadLastTalPageResponse : PeripheralResponseBase
    {
        public ReadLastTalPageResponse() :
            base(CommandCode.ReadLastTalPage, 2)
        {
        }

        public byte LastTalPage { get; set; }

        internal override void LoadPayload(CommandReader reader)
        {
            this.LastTalPage = reader.ReadByte();
        }

        protected override void SavePayload(CommandWriter writer)
        {
            writer.Write(this.LastTalPage, 8);
        }
    }
}
