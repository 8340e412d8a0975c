using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    /// <summary>
    /// Sets up event recording on the medium: the command setting, the configuration
    /// ReadEventStatusResponse reads back, and the 16-bit event counter.
    /// </summary>
    public class WriteEventStatusCommand : PeripheralCommandBase
    {
        public WriteEventStatusCommand() : base(CommandCode.WriteEventStatus, 5)
        { }

        public byte EventCMDSetting { get; set; }

        public byte EventConfiguration { get; set; }

        public int EventCounter { get; set; }

        internal override void LoadPayload(CommandReader reader)
        {
            EventCMDSetting = reader.ReadByte();
            EventConfiguration = reader.ReadByte();
            EventCounter = reader.ReadInt(16);
        }

        protected override void SavePayload(CommandWriter writer)
        {
            writer.Write(EventCMDSetting, 8);
            writer.Write(EventConfiguration, 8);
            writer.Write(EventCounter, 16);
        }
    }
}
