/*
 * Builds the legacy enable request: a plain DeviceCommand with the EnableSc command byte and a
 * two-byte payload carrying one lock code.
 */
using GalleTec.Protocols.SepProtocol.Core.Framing;
using GalleTec.Protocols.SepProtocol.Core.Telegrams;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands.Medium.Legacy
{
    public sealed class EnableScCommand : DeviceCommand
    {
        #region Public Methods

        public EnableScCommand()
            : base(new byte[2])
        {
            Command = (byte)DeviceCommandResponseCode.EnableSc;
        }

        #endregion Public Methods

        #region Public Properties

        /// <summary>
        /// The lock code is stored little-endian across both bytes, so 0x1234 becomes 0x34 followed
        /// by 0x12.
        /// </summary>
        public ushort LockCode
        {
            get { return EndianBitConverter.Little.ToUInt16(Data, 0); }
            set { EndianBitConverter.Little.CopyBytes(value, Data, 0); }
        }

        #endregion Public Properties
    }
}
