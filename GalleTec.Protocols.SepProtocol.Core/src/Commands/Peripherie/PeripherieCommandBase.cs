namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands.Peripherie
{
    /// <summary>
    /// All peripherie commands share the command code Peripherie. The sub-command goes in Data[0],
    /// so subclass fields start at offset 1.
    /// </summary>
    public abstract class PeripherieCommandBase: DeviceCommand
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="subCommand">The sepcommandcode associated with this command.</param>
        internal PeripherieCommandBase(PeripherieSubCommandResponseCode subCommand)
            : this(subCommand, new byte[1]) {}

        /// <summary>
        /// Standard constructor.
        /// </summary>
        /// <param name="subCommand">The sepcommandcode associated with this command.</param>
        /// <param name="data">The data associated with this command.</param>
        internal PeripherieCommandBase(PeripherieSubCommandResponseCode subCommand, byte[] data)
            : base(data)
        {
            Command = (byte)SepCommandCode.Peripherie;
            // This write happens in the base constructor, so Data must have at least one byte.
            Data[0] = (byte)subCommand;
        }

        /// <summary>
        /// Gets the SepSubcommandCode attribute associated with this command.
        /// </summary>
        public PeripherieSubCommandResponseCode SubCommandCode
        {
            get { return (PeripherieSubCommandResponseCode)Data[0]; }
        }

        /// <summary>
        /// Gets the string-representation of this object.
        /// </summary>
        /// <returns>The string-representation of this object.</returns>
        public override string ToString()
        {
            // The output shows the type name, the command byte and the sub-command byte in hex.
            return string.Format("{0} (0x{1:X2} {2:X2})", GetType().Name, Command, Data[0]);
        }
    }
}
