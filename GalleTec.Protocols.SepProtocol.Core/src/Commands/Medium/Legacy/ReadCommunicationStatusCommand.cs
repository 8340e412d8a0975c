/*
 * Builds the legacy communication-status read request, which sets only its command byte and adds
 * no payload of its own to what the parameterless DeviceCommand constructor gives.
 */
using GalleTec.Protocols.SepProtocol.Core.Framing;
using GalleTec.Protocols.SepProtocol.Core.Telegrams;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands.Medium.Legacy
{
    public sealed class ReadCommunicationStatusCommand : DeviceCommand
    {
        #region Public Methods

        public ReadCommunicationStatusCommand()
        {
            Command = (byte)DeviceCommandResponseCode.ReadCommunicationStatus;
        }

        #endregion Public Methods
    }
}
