/*
 * Event status reply made of a configuration byte and a 16-bit write pointer; the length 4 is
 * those 3 bytes plus the code byte.
 */
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class ReadEventStatusResponse : PeripheralResponseBase
    {
        public ReadEventStatusResponse() :
            base(CommandCode.ReadEventStatus, 4)
        {
        }

        public byte Configuration { get; set; }
        public int WritePointer { get; set; }

        internal override void LoadPayload(CommandReader reader)
        {
            this.Configuration = reader.ReadByte();
            this.WritePointer = reader.ReadInt(16);
        }

        protected override void SavePayload(CommandWriter writer)
        {
            // Uses the same fields, widths and order as LoadPayload, so saving mirrors loading.
            writer.Write(this.Configuration, 8);
            writer.Write(this.WritePointer, 16);
        }
    }
}
