/*
 * Request carrying a single Index byte: SavePayload writes it as an 8-bit field and LoadPayload
 * reads it back with ReadByte, so the two directions match.
 */
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    public class GetLaunchStampCommand : PeripheralCommandBase
    {
        public GetLaunchStampCommand() : base(CommandCode.GetLaunchStamp, 1)
        { }

        public byte Index { get; set; }

        protected override void SavePayload(CommandWriter writer)
        {
            writer.Write(Index, 8);
        }

        internal override void LoadPayload(CommandReader reader)
        {
            Index = reader.ReadByte();
        }
    }
}
