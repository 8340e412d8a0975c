using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    /// <summary>
    /// Writes the status byte ReadMediumStatusResponse reads; the size of 2 is the code byte plus that byte.
    /// </summary>
    public class WriteMediumStatusCommand : PeripheralCommandBase
    {
        public WriteMediumStatusCommand() : base(CommandCode.WriteMediumStatus, 2)
        { }

        public byte MediumStatus { get; set; }

        internal override void LoadPayload(CommandReader reader)
        {
            MediumStatus = reader.ReadByte();
        }

        protected override void SavePayload(CommandWriter writer)
        {
            writer.Write(MediumStatus, 8);
        }
    }
}
