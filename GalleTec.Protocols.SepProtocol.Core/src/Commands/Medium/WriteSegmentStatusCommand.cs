/*
 * Builds the medium request that writes a segment status, stored as one enum byte after the
 * sub-code in a two-byte payload.
 */
using GalleTec.Protocols.SepProtocol.Core.Framing;
using GalleTec.Protocols.SepProtocol.Core.Telegrams;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands.Medium
{
    public sealed class WriteSegmentStatusCommand : MediumCommandBase
    {
        #region Private Fields

        private const int _isActiveIndex = 1;

        #endregion Private Fields

        #region Public Methods

        public WriteSegmentStatusCommand()
            : base(MediumSubCommandResponseCode.WriteSegmentStatus, new byte[2])
        {
        }

        #endregion Public Methods

        #region Public Properties

        /// <summary>
        /// The enum is cast to and from the byte at index 1, so only values from 0 to 255
        /// round-trip.
        /// </summary>
        public SegmentStatusType SegmentStatus
        {
            get { return (SegmentStatusType)Data[_isActiveIndex]; }
            set { Data[_isActiveIndex] = (byte)value; }
        }

        #endregion Public Properties
    }
}
