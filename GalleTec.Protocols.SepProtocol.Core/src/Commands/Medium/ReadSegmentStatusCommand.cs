/*
 * Builds a medium request with no parameters; its one-byte payload holds only the
 * ReadSegmentStatus sub-code set by MediumCommandBase.
 */
using GalleTec.Protocols.SepProtocol.Core.Framing;
using GalleTec.Protocols.SepProtocol.Core.Telegrams;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands.Medium
{
    public sealed class ReadSegmentStatusCommand : MediumCommandBase
    {
        #region Public Methods

        public ReadSegmentStatusCommand()
            : base(MediumSubCommandResponseCode.ReadSegmentStatus)
        {
        }

        #endregion Public Methods
    }
}
