/*
 * Read-only battery status reply: a one-byte charge state, seven 16-bit values and two flags in
 * fixed order; SavePayload writes nothing.
 */
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class GetBatteryStateResponse : PeripheralResponseBase
    {
        public GetBatteryStateResponse() :
            base(CommandCode.GetBatteryState, 15)
        {
        }

        public int StateOfCharge { get; set; }
        public int Voltage { get; set; }
        public int Current { get; set; }
        public int RemainingCapacity { get; set; }
        public int FullCapacity { get; set; }
        public int TimeToEmpty { get; set; }
        public int TimeToFull { get; set; }
        public int Cycles { get; set; }
        public bool Charging { get; set; }
        public bool UsbPower { get; set; }

        internal override void LoadPayload(CommandReader reader)
        {
            this.StateOfCharge = reader.ReadByte();
            this.Voltage = reader.ReadInt(16);
            // Only Current is cast to short, which makes it signed: a raw 65526 (0xFFF6) becomes
            // -10. The other 16-bit fields get no such cast.
            this.Current = (short) reader.ReadInt(16); 
            this.RemainingCapacity = reader.ReadInt(16);
            this.FullCapacity = reader.ReadInt(16);
            this.TimeToEmpty = reader.ReadInt(16);
            this.TimeToFull = reader.ReadInt(16);
            this.Cycles = reader.ReadInt(16);
            this.Charging = reader.ReadBool(1);
            this.UsbPower = reader.ReadBool(1);
        }

        protected override void SavePayload(CommandWriter writer)
        {
        }
    }
}
