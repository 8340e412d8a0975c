/*
 * Adds no members to DeviceResponse, so its payload is reached only through Data.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses
{
    public sealed class EotResponse : DeviceResponse
    {
    }
}
