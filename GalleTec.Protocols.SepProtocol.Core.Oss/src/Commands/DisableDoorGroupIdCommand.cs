/*
 * Builds command 0x11, DisableDoorGroupId in the code enum, whose whole payload is the door group
 * id as one 16-bit field, written by SavePayload and read back by LoadPayload.
 */
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands
{
    public class DisableDoorGroupIdCommand : DeviceCommand
    {
        public DisableDoorGroupIdCommand()
            : base()
        {
            Command = 0x11;
        }

        public int DoorGroupId { get; set; }

        protected override void SavePayload(CommandWriter writer)
        {
            // unchecked keeps the low 16 bits, so 70000 goes out as 4464.
            writer.Write(unchecked((short)this.DoorGroupId), 16);
        }

        internal override void LoadPayload(CommandReader reader)
        {
            DoorGroupId = reader.ReadInt(16);
        }
    }
}
