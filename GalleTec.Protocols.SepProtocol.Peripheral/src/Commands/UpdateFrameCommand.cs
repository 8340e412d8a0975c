using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    /// <summary>
    /// One frame of a firmware update: a 3-byte address, then the data, taken and sent as they stand in the update job.
    /// </summary>
    public class UpdateFrameCommand : PeripheralCommandBase
    {
        public UpdateFrameCommand() : base(CommandCode.UpdateFrame, 1)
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
