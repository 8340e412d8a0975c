/*
 * Builds the legacy medium-selection request, whose one-byte payload holds a single flag.
 */
using GalleTec.Protocols.SepProtocol.Core.Framing;
using GalleTec.Protocols.SepProtocol.Core.Telegrams;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands.Medium.Legacy
{
    public sealed class SelectMediumCommand : DeviceCommand
    {
        #region Public Methods

        public SelectMediumCommand()
            : base(new byte[1])
        {
            Command = (byte)DeviceCommandResponseCode.SelectMedium;
        }

        #endregion Public Methods

        #region Public Properties

        /// <summary>
        /// Only the exact byte value 1 reads as true, while 0 and every other value read as false.
        /// The setter writes 1 or 0.
        /// </summary>
        public bool IsLegic
        {
            get { return Data[0] == 1; }
            set { Data[0] = (byte)(value ? 1 : 0); }
        }

        #endregion Public Properties
    }
}
