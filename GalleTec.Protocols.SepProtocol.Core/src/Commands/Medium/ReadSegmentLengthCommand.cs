/*
 * Builds the segment-length read request. It passes an explicit one-byte array, the same size the
 * single-argument base constructor would allocate, so only the sub-code is sent.
 */
using GalleTec.Protocols.SepProtocol.Core.Framing;
using GalleTec.Protocols.SepProtocol.Core.Telegrams;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands.Medium
{
    public sealed class ReadSegmentLengthCommand : MediumCommandBase
    {
        #region Public Methods

        public ReadSegmentLengthCommand()
            : base(MediumSubCommandResponseCode.ReadSegmentLength, new byte[1])
        {
        }

        #endregion Public Methods
    }
}
