/*
 * Builds the legacy request that switches communication status, carried as one flag in a one-byte
 * payload.
 */
using GalleTec.Protocols.SepProtocol.Core.Framing;
using GalleTec.Protocols.SepProtocol.Core.Telegrams;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands.Medium.Legacy
{
    public sealed class WriteCommunicationStatusCommand : DeviceCommand
    {
        #region Public Methods

        public WriteCommunicationStatusCommand() : base(new byte[1])
        {
            Command = (byte)DeviceCommandResponseCode.WriteCommunicationStatus;
        }

        #endregion Public Methods

        #region Public Properties

        /// <summary>
        /// The getter is true only when the byte is exactly 1, so any other stored value reads as
        /// false. The setter writes 1 or 0.
        /// </summary>
        public bool Communication
        {
            get { return Data[0] == 1; }
            set { Data[0] = (byte)(value ? 1 : 0); }
        }

        #endregion Public Properties
    }
}
