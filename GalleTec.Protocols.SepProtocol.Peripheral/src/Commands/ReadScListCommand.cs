/*
 * Request carrying one ReadScListSelect value as an 8-bit field. LoadPayload casts the integer it
 * reads straight to the enum, so values that ReadScListSelect does not define still pass through
 * unchecked.
 */
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Data;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    
    public class ReadScListCommand : PeripheralCommandBase
    {
        public ReadScListSelect Select { get; set; }

        public ReadScListCommand() : base(CommandCode.ReadScList, 2)
        { }
        internal override void LoadPayload(Utility.CommandReader reader)
        {
            Select = (ReadScListSelect)reader.ReadInt(8);
        }
        protected override void SavePayload(Utility.CommandWriter writer)
        {
            writer.Write((int)Select, 8);
        }

    }
}
