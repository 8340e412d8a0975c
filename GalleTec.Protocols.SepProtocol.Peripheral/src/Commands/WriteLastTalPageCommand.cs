/*
 * Sends one byte, the last TAL page, behind the WriteLastTalPage code; the size of 2 is the code
 * byte plus that byte.
 */
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    /// <summary>
    /// Writes the last TAL page ReadLastTalPageResponse reads, as one byte.
    /// </summary>
    public class WriteLastTalPageCommand : PeripheralCommandBase
    {
        public WriteLastTalPageCommand() : base(CommandCode.WriteLastTalPage, 2)
        { }

        public byte LastTalPage { get; set; }

        internal override void LoadPayload(CommandReader reader)
        {
            LastTalPage = reader.ReadByte();
        }

        protected override void SavePayload(CommandWriter writer)
        {
            // Written as 8 bits, so only pages from 0 to 255 fit and load back unchanged.
            writer.Write(LastTalPage, 8);
        }
    }
}
