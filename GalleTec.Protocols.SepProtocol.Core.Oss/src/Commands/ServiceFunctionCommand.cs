/*
 * Builds service function command 0x47, whose payload is one byte of flags: BatteryChange is
 * written first, then Demount, then six zero bits.
 */
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands
{
    public class ServiceFunctionCommand : DeviceCommand
    {
        public ServiceFunctionCommand()
           : base()
        {
            Command = 0x47;
        }

        public bool BatteryChange { get; set; }

        public bool Demount { get; set; }

        protected override void SavePayload(CommandWriter writer)
        {
            writer.Write(this.BatteryChange, 1);
            writer.Write(this.Demount, 1);
            // The six zero bits pad the two flags to a full 8 bits.
            writer.Write(false, 6);
        }

        internal override void LoadPayload(CommandReader reader)
        {
            BatteryChange = reader.ReadBool(1);
            // The six padding bits are not read back.
            Demount = reader.ReadBool(1);
        }
    }
}
