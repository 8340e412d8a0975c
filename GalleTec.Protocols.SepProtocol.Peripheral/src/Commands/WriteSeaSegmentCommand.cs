using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    /// <summary>
    /// Writes a SEA segment to the medium; the segment bytes are sent as they are.
    /// </summary>
    public class WriteSeaSegmentCommand : PeripheralCommandBase
    {
        public WriteSeaSegmentCommand() : base(CommandCode.WriteSeaSegment, 1)
        {
            Data = new byte[0];
        }

        public byte[] Data { get; set; }

        internal override void LoadPayload(CommandReader reader)
        {
            Data = reader.ReadBytes();
        }

        protected override void SavePayload(CommandWriter writer)
        {
            writer.Write(Data);
        }
    }
}
