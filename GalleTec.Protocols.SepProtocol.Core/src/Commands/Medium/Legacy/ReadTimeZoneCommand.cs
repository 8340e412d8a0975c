/*
 * Builds the legacy time-zone read request, whose one-byte payload holds a selector value chosen
 * by the caller.
 */
using GalleTec.Protocols.SepProtocol.Core.Framing;
using GalleTec.Protocols.SepProtocol.Core.Telegrams;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands.Medium.Legacy
{
    public sealed class ReadTimeZoneCommand : DeviceCommand
    {
        #region Private Fields

        /// <summary>
        /// The selector is the only payload byte.
        /// </summary>
        private const int _selectIndex = 0;

        #endregion Private Fields

        #region Public Methods

        public ReadTimeZoneCommand()
            : base(new byte[1])
        {
            Command = (byte)DeviceCommandResponseCode.ReadTimeZone;
        }

        #endregion Public Methods

        #region Public Properties

        /// <summary>
        /// The raw selector byte is read and written unchanged; every value from 0 to 255 is
        /// accepted, and no range check happens here.
        /// </summary>
        public byte Select
        {
            get { return Data[_selectIndex]; }
            set { Data[_selectIndex] = value; }
        }

        #endregion Public Properties
    }
}
