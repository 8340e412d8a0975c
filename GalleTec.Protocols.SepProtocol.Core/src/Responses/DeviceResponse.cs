/*
 * Base class for typed replies: ResponseCode is the enum view of the base Response byte, and
 * HasSucceeded is false only for ErrorMessage.
 */
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Responses;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses
{
    public class DeviceResponse : DeviceResponseBase
    {
        public DeviceCommandResponseCode ResponseCode
        {
            get => (DeviceCommandResponseCode)this.Response;
            set => this.Response = (byte)value;
        }

        public override bool HasSucceeded => this.ResponseCode != DeviceCommandResponseCode.ErrorMessage;

        /// <summary>
        /// Leaves the code unset; DeviceResponseFactory assigns it when it builds a plain
        /// DeviceResponse.
        /// </summary>
        public DeviceResponse()
        {
        }

        public DeviceResponse(DeviceCommandResponseCode responseCode, byte[] data)
          : base(data)
        {
            this.ResponseCode = responseCode;
        }

        public override string ToString() => string.Format("{0} (0x{1:X2})", (object)this.ResponseCode, (object)this.Response);
    }
}
