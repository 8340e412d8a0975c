/*
 * Carries the daylight saving status as the only payload field. SavePayload and LoadPayload use
 * the same width, so a command that is saved and then loaded again keeps the same Status value.
 */
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands
{
    /// <summary>
    /// Command 0x25; the bool fills a whole 8-bit field.
    /// </summary>
    public class WriteDaylightSavingStatusCommand : DeviceCommand
    {
        public WriteDaylightSavingStatusCommand()
            : base()
        {
            Command = 0x25;  
        }

        public bool Status { get; set; }

        protected override void SavePayload(CommandWriter writer)
        {
            writer.Write(this.Status, 8);
        }

        internal override void LoadPayload(CommandReader reader)
        {
            Status = reader.ReadBool(8);
        }
    }
}
