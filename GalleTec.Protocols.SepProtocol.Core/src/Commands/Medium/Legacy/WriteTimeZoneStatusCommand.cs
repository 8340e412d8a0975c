/*
 * Builds the legacy time-zone status write request, whose one-byte payload carries a single on/off
 * flag.
 */
using GalleTec.Protocols.SepProtocol.Core.Framing;
using GalleTec.Protocols.SepProtocol.Core.Telegrams;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands.Medium.Legacy
{
    public sealed class WriteTimeZoneStatusCommand : DeviceCommand
    {
        #region Public Methods

        public WriteTimeZoneStatusCommand()
            : base(new byte[1])
        {
            Command = (byte)DeviceCommandResponseCode.WriteTimeZoneStatus;
        }

        #endregion Public Methods

        #region Public Properties

        /// <summary>
        /// The getter reads true only when the byte is exactly 1, and any other value reads as
        /// false. The setter stores 1 or 0.
        /// </summary>
        public bool ZekEnabled
        {
            get { return Data[0] == 1; }
            set { Data[0] = (byte)(value ? 1 : 0); }
        }

        #endregion Public Properties
    }
}
