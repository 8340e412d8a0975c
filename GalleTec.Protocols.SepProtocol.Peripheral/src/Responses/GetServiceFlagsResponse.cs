/*
 * Reply listing six service flag bytes, read one byte each in the order Communication,
 * Batterychange, Demount, UzTransparent, Reserved1, Reserved2; the length 6 counts only these
 * bytes. Loading depends on this order because the reader is sequential, and SavePayload writes
 * nothing.
 */
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class GetServiceFlagsResponse : PeripheralResponseBase
    {
        public GetServiceFlagsResponse() :
            base(CommandCode.GetServiceFlags, 6)
        {
        }

        public byte Communication { get; set; }
        public byte Batterychange { get; set; }
        public byte Demount { get; set; }
        public byte UzTransparent { get; set; }
        public byte Reserved1 { get; set; }
        public byte Reserved2 { get; set; }
        
        internal override void LoadPayload(CommandReader reader)
        {
            this.Communication = reader.ReadByte();
            this.Batterychange = reader.ReadByte();
            this.Demount = reader.ReadByte();
            this.UzTransparent = reader.ReadByte();
            this.Reserved1 = reader.ReadByte();
            this.Reserved2 = reader.ReadByte();
        }

        protected override void SavePayload(CommandWriter writer)
        {
        }
    }
}
