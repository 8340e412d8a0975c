/*
 * Exposes the raw bytes of a device reply, as DeviceResponseBase implements it.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Responses
{
    public interface IResponse
    {
        byte[] Data { get; }

    }
}
