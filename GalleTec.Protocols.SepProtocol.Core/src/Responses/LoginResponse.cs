/*
 * Exposes the whole login reply payload as Key, returning Data without parsing it.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses
{
    public sealed class LoginResponse : DeviceResponse
    {
        public byte[] Key => this.Data;
    }
}
