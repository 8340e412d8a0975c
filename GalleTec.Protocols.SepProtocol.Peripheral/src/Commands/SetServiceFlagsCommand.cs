/*
 * Carries six one-byte service flags behind the SetServiceFlags code. It saves and loads them in
 * one fixed order, so a saved command loads back into the same properties.
 */
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    /// <summary>
    /// Writes the six service flag bytes GetServiceFlagsResponse reads, in the same order.
    /// </summary>
    public class SetServiceFlagsCommand : PeripheralCommandBase
    {
        /// <summary>
        /// The size of 7 is the code byte plus the six flag bytes.
        /// </summary>
        public SetServiceFlagsCommand() : base(CommandCode.SetServiceFlags, 7)
        { }

        public byte Communication { get; set; }

        public byte Batterychange { get; set; }

        public byte Demount { get; set; }

        public byte UzTransparent { get; set; }

        /// <summary>
        /// Reserved1 and Reserved2 are sent just as they are set; if left unset they go out as the
        /// byte default of zero.
        /// </summary>
        public byte Reserved1 { get; set; }

        public byte Reserved2 { get; set; }

        internal override void LoadPayload(CommandReader reader)
        {
            // Reads the bytes in the order SavePayload writes them; changing one order without the
            // other shifts every later flag.
            Communication = reader.ReadByte();
            Batterychange = reader.ReadByte();
            Demount = reader.ReadByte();
            UzTransparent = reader.ReadByte();
            Reserved1 = reader.ReadByte();
            Reserved2 = reader.ReadByte();
        }

        protected override void SavePayload(CommandWriter writer)
        {
            writer.Write(Communication, 8);
            writer.Write(Batterychange, 8);
            writer.Write(Demount, 8);
            writer.Write(UzTransparent, 8);
            writer.Write(Reserved1, 8);
            writer.Write(Reserved2, 8);
        }
    }
}
