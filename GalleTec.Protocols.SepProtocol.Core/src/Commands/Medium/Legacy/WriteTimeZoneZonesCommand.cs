/*
 * Builds the legacy request that carries time-zone data in an 11-byte payload. TimeZoneData does
 * the packing itself: it reads from and writes into the payload starting at offset 0 through its
 * vision-specific methods.
 */
using GalleTec.Protocols.SepProtocol.Core.Framing;
using GalleTec.Protocols.SepProtocol.Core.Telegrams;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands.Medium.Legacy
{
    public sealed class WriteTimeZoneZonesCommand : DeviceCommand
    {
        #region Public Methods

        public WriteTimeZoneZonesCommand() : base(new byte[11])
        {
            Command = (byte)DeviceCommandResponseCode.WriteTimeZoneDate;
        }

        #endregion Public Methods

        #region Public Properties

        public TimeZoneData TimeZoneData
        {
            get { return TimeZoneData.GetTimeZoneDataForVision(Data, 0); }
            set { value.CopyToVision(Data, 0); }
        }

        #endregion Public Properties
    }
}
