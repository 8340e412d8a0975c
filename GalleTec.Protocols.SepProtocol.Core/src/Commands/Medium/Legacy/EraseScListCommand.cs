/*
 * Builds the legacy erase-list request by setting only its command byte; no payload is added here
 * beyond what the parameterless DeviceCommand constructor provides.
 */
using GalleTec.Protocols.SepProtocol.Core.Framing;
using GalleTec.Protocols.SepProtocol.Core.Telegrams;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands.Medium.Legacy
{
    public sealed class EraseScListCommand : DeviceCommand
    {
        #region Public Methods

        public EraseScListCommand()
        {
            Command = (byte)DeviceCommandResponseCode.EraseScList;
        }

        #endregion Public Methods
    }
}
