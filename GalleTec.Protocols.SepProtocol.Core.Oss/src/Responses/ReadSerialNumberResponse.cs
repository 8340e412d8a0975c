/*
 * Reads a 16-byte serial number and formats it with SerialNumberSepFormat. The constructor that
 * takes a code lets subclasses reuse this parsing under another response code.
 */
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Responses;
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Responses
{
    public class ReadSerialNumberResponse : DeviceResponse
    {
        protected const int SerialNumberLength = 16;

        public ReadSerialNumberResponse ():
        base(DeviceCommandResponseCode.ReadSerialNumber, new byte[SerialNumberLength])
        {
        }

        public ReadSerialNumberResponse (DeviceCommandResponseCode serialNumber):
        base(serialNumber, new byte[SerialNumberLength])
        {
        }

        public string SerialNumber { get; private set; }

        internal override void LoadPayload(CommandReader reader)
        {
            // The format helper reads 16 bytes from offset 0 of whatever the parameterless
            // ReadBytes returns.
            SerialNumber = SerialNumberSepFormat.GetSerialNumber (reader.ReadBytes (), 0, SerialNumberLength);
        }
    }
}
