/*
 * Passes the five-byte event segment configuration payload whole to VNETInformation, building a
 * new instance on each read.
 */
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses
{
    public sealed class ReadEventSegmentConfigurationResponse : DeviceResponse
    {
        public VNETInformation VNETInformation => new VNETInformation(this.Data);

        public ReadEventSegmentConfigurationResponse()
          : base(DeviceCommandResponseCode.ReadEventSegmentConfiguration, new byte[5])
        {
        }
    }
}
