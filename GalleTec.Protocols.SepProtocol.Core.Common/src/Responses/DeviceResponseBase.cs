/*
 * Base for device replies that carries a source address, a response code and raw data.
 */
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Responses;

namespace GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Responses
{
    public abstract class DeviceResponseBase:IResponse
    {

        public DeviceResponseBase()
        {

        }

        public DeviceResponseBase(byte[] data)
        {
            Data = data;
        }


        public ushort Source { get; set; }
        public byte Response { get; set; }

        public byte[] Data { get; set; }

        /// <summary>
        /// The base never sets this, so it reads false unless a subclass overrides it.
        /// </summary>
        public virtual bool HasSucceeded { get; private set; }
    }

    
}
