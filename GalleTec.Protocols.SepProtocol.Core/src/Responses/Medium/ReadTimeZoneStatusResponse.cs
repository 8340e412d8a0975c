/*
 * Reports the time zone status as the boolean decoded from the single data byte at offset 0.
 */
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses.Medium
{
    public sealed class ReadTimeZoneStatusResponse : DeviceResponse
    {
        public ReadTimeZoneStatusResponse()
            : base(DeviceCommandResponseCode.ReadTimeZoneStatus, new byte[1])
        {
        }

        public bool TimeZoneStatus => EndianBitConverter.Little.ToBoolean(base.Data, 0);
    }
}
