/*
 * Builds the medium request that writes a single status byte, placed right after the sub-command
 * code in a two-byte payload.
 */
using GalleTec.Protocols.SepProtocol.Core.Framing;
using GalleTec.Protocols.SepProtocol.Core.Telegrams;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands.Medium
{
    public sealed class WriteEasyMediumStatusCommand : MediumCommandBase
    {
        #region Public Methods

        public WriteEasyMediumStatusCommand()
            : base(MediumSubCommandResponseCode.WriteEasyMediumStatus, new byte[2])
        {
        }

        #endregion Public Methods

        #region Public Properties

        /// <summary>
        /// The raw status byte at index 1 is passed through unchanged, with no range check.
        /// </summary>
        public byte Status
        {
            get { return Data[1]; }
            set { Data[1] = value; }
        }

        #endregion Public Properties
    }
}
