using System;
using System.Linq;
using GalleTec.Protocols.InterCom.Net.Presentation;
using GalleTec.Protocols.InterCom.Service;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Responses;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Master
{
    /// <summary>
    /// The connection to an OSS component: OSS SEP telegrams on the OSS protocol port, encrypted
    /// with AES/Grain-128 OSS. An error reply surfaces as the OSS ErrorMessageException.
    /// </summary>
    public class ComponentConnectionManagerOss : ComponentConnectionManagerBase<DeviceResponse, DeviceCommand, ComponentConnectionSettingsOss>
    {
        private readonly DeviceResponseFactory responseFactory = new DeviceResponseFactory();

        public ComponentConnectionManagerOss(IInterComService interCom)
            : base(interCom)
        {
        }

        protected override InterComPort Port
        {
            get { return InterComPort.OssProtocol; }
        }

        protected override EncryptionSettings CreateEncryptionSettings(ComponentConnectionSettingsOss settings)
        {
            return new AesGrain128OssSettings(settings.stamp, settings.uid, settings.deviceKey);
        }

        protected override TResponse DeserializeResponse<TResponse>(ArraySegment<byte> data)
        {
            return responseFactory.CreateResponse<TResponse>(data.ToArray());
        }
    }
}
