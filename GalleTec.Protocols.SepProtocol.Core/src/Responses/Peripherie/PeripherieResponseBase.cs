/*
 * Base for the peripheral extension responses, all of which share one response code and keep their
 * sub-command in payload byte 0, so subclass fields start at index 1.
 */
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands.Peripherie;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses.Peripherie {
    public abstract class PeripherieResponseBase : DeviceResponse {
        internal PeripherieResponseBase() {
        }

        /// <summary>
        /// Writes the sub-command into the first byte after the base has stored the data, so the
        /// supplied array needs at least one byte.
        /// </summary>
        internal PeripherieResponseBase(PeripherieSubCommandResponseCode subCommand, byte[] data) : base(DeviceCommandResponseCode.PeripherieExtensionCommand, data) {
            Data[0] = (byte) subCommand;
        }

        /// <summary>
        /// Decoded from byte 0 on every read, so it reflects any later change to that byte.
        /// </summary>
        public PeripherieSubCommandResponseCode SubCommand {
            get { return (PeripherieSubCommandResponseCode)Data[0]; }
        }
    }
}
