/*
 * Builds the legacy second medium-status write request, whose three-byte payload holds three
 * independent flags, one per byte.
 */
using GalleTec.Protocols.SepProtocol.Core.Framing;
using GalleTec.Protocols.SepProtocol.Core.Telegrams;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands.Medium.Legacy
{
    public sealed class WriteMediumStatus2Command : DeviceCommand
    {
        #region Public Methods

        public WriteMediumStatus2Command() : base(new byte[3])
        {
            Command = (byte)DeviceCommandResponseCode.WriteMediumStatus2;
        }

        #endregion Public Methods

        #region Public Properties

        /// <summary>
        /// Each flag occupies its own payload byte (0, 1 and 2 in declaration order) and reads true
        /// only when that byte is exactly 1. The setters write 1 or 0.
        /// </summary>
        public bool Validataion
        {
            get { return Data[0] == 1; }
            set { Data[0] = (byte)(value ? 1 : 0); }
        }

        public bool BatteryReplace
        {
            get { return Data[1] == 1; }
            set { Data[1] = (byte)(value ? 1 : 0); }
        }

        public bool Demount
        {
            get { return Data[2] == 1; }
            set { Data[2] = (byte)(value ? 1 : 0); }
        }

        #endregion Public Properties
    }
}
