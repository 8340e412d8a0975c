/*
 * Request carrying one TimeZoneVisionSelector as a single byte. SavePayload writes the enum as an
 * 8-bit field and LoadPayload casts the byte read back, so undefined selector values are not
 * rejected.
 */
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    public class ReadTimeZoneCommand : PeripheralCommandBase
    {
        public ReadTimeZoneCommand() : base(CommandCode.ReadTimeZone, 2)
        { }

        public TimeZoneVisionSelector Select { get; set; }

        internal override void LoadPayload(CommandReader reader)
        {
            Select = (TimeZoneVisionSelector)reader.ReadByte();
        }

        protected override void SavePayload(CommandWriter writer)
        {
            writer.Write((int)Select, 8);
        }
    }
}
