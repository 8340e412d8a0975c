using GalleTec.Protocols.SepProtocol.Core.Telegrams;
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams {

    /// <summary>
    /// Base class for peripheral commands and responses.
    /// </summary>
    public class PeripheralCommandResponseBase {
        /// <summary>
        /// Initial capacity handed to CommandWriter in Save; the parameterless constructor leaves
        /// it 0.
        /// </summary>
        private readonly int defaultSize;

        protected PeripheralCommandResponseBase() {
        }

        /// <summary>
        /// Falls back to an initial writer size of 8 bytes.
        /// </summary>
        protected PeripheralCommandResponseBase(CommandCode commandCode)
            : this(commandCode, 8) {
        }

        protected PeripheralCommandResponseBase(CommandCode commandCode, int defaultSize) {
            this.CommandCode = commandCode;
            this.defaultSize = defaultSize;
        }

        /// <summary>
        /// Gets the command code.
        /// </summary>
        /// <value>The command code.</value>
        public CommandCode CommandCode { get; private set; }

        /// <summary>
        /// Saves this instance.
        /// </summary>
        /// <returns>CommandWriter.</returns>
        public CommandWriter Save() {
            // The command code byte is always written first, before any payload, so readers can
            // dispatch on the first byte.
            CommandWriter writer = new CommandWriter(this.defaultSize);
            writer.Write((byte) this.CommandCode);
            this.SavePayload(writer);

            return writer;
        }

        /// <summary>
        /// Loads the payload.
        /// </summary>
        /// <param name="reader">The reader.</param>
        internal virtual void LoadPayload(CommandReader reader) {
        }

        /// <summary>
        /// Saves the payload.
        /// </summary>
        /// <param name="writer">The writer.</param>
        protected virtual void SavePayload(CommandWriter writer) {
        }

        public override string ToString() {
            string log =
                $"{this.GetType().Name} (0x{(int) this.CommandCode:X2})";
            return log;
        }
    }
}
