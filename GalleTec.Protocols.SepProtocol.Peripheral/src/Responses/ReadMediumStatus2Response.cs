/*
 * Medium status reply of three flags, Validation, BatteryChange and Dismount, each one byte that
 * ReadBool(8) turns into a bool; the length 4 is those bytes plus the code. SavePayload writes
 * them back in the same order.
 */
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class ReadMediumStatus2Response : PeripheralResponseBase
    {
        public ReadMediumStatus2Response() :
            base(CommandCode.ReadMediumStatus2, 4)
        {
        }

        public bool Validation { get; set; }
        public bool BatteryChange { get; set; }
        public bool Dismount { get; set; }

        internal override void LoadPayload(CommandReader reader)
        {
            this.Validation = reader.ReadBool(8);
            this.BatteryChange = reader.ReadBool(8);
            this.Dismount = reader.ReadBool(8);
        }

        protected override void SavePayload(CommandWriter writer)
        {
            writer.Write(this.Validation);
            writer.Write(this.BatteryChange);
            writer.Write(this.Dismount);
        }
    }
}
