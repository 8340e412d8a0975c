/*
 * Builds the medium extension request that connects a segment. Its two-byte payload holds the
 * sub-command code in byte 0, which MediumCommandBase fills in, and the segment type in byte 1.
 */
using GalleTec.Protocols.SepProtocol.Core.Framing;
using GalleTec.Protocols.SepProtocol.Core.Telegrams;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands.Medium
{
    public sealed class ConnectSegmentCommand : MediumCommandBase
    {
        #region Private Fields

        /// <summary>
        /// The segment type sits right after the sub-command code at index 0.
        /// </summary>
        private const int _segmentTypeIndex = 1;

        #endregion Private Fields

        #region Public Methods

        public ConnectSegmentCommand()
            : base(MediumSubCommandResponseCode.ConnectSegment, new byte[2])
        {
        }

        #endregion Public Methods

        #region Public Properties

        /// <summary>
        /// The enum value is stored as a single byte, so only values from 0 to 255 survive the
        /// round trip.
        /// </summary>
        public SegmentType SegmentType
        {
            get { return (SegmentType)Data[_segmentTypeIndex]; }
            set { Data[_segmentTypeIndex] = (byte)value; }
        }

        #endregion Public Properties
    }
}
