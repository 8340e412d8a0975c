/*
 * Serves as the shared base for medium extension requests. Every subclass sends the
 * MediumExtensionCommand command byte and keeps its sub-command code in payload byte 0, so
 * subclass fields start at index 1. The sub-command code is fixed at construction and exposed only
 * for reading.
 */
using GalleTec.Protocols.SepProtocol.Core.Framing;
using GalleTec.Protocols.SepProtocol.Core.Telegrams;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands.Medium
{
    public abstract class MediumCommandBase : DeviceCommand
    {
        #region Internal Constructors

        /// <summary>
        /// A request with no parameters gets a one-byte payload that holds only the sub-command
        /// code.
        /// </summary>
        internal MediumCommandBase(MediumSubCommandResponseCode subCommand)
            : this(subCommand, new byte[1])
        {
        }

        internal MediumCommandBase(MediumSubCommandResponseCode subCommand, byte[] data)
            : base(data)
        {
            Command = (byte)DeviceCommandResponseCode.MediumExtensionCommand;
            // This runs after the base constructor has taken the array, so any data array passed
            // in must have at least one byte.
            Data[0] = (byte)subCommand;
        }

        #endregion Internal Constructors

        #region Public Properties

        public MediumSubCommandResponseCode SubCommandCode
        {
            get { return (MediumSubCommandResponseCode)Data[0]; }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// The result shows the type name, followed by the command byte and the sub-command byte as
        /// two-digit hex values.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} (0x{1:X2} {2:X2})", GetType().Name, Command, Data[0]);
        }

        #endregion Public Methods
    }
}
